/*
 * Plain data object for one flocking agent, stepped by two calls. CalculateVelocity blends
 * cohesion, separation and alignment from nearby boids into velocity. Update then moves position
 * by that velocity and draws the three steering vectors as debug rays.
 */
using UnityEngine;

public class Boid
{
    float cohesionRadius = 10f;
    float separationDistance = 5f;
    float maxSpeed = 15f;

    public Vector3 velocity;
    public Vector3 position;

    Boid[] boids;

    Vector3 cohesion;
    Vector3 separation;
    int separationCount = 0;
    Vector3 alignment;

    public Boid(Vector3 pos)
    {
        position = pos;
    }

    public void CalculateVelocity()
    {
        Vector3 mandatory = Vector3.zero;
        cohesion = Vector3.zero;
        separation = Vector3.zero;
        separationCount = 0;
        alignment = Vector3.zero;

        // Neighbours come from Boids.Sphere; separation skips this boid, while alignment and
        // cohesion sum over every boid it returns.
        boids = Boids.Sphere(position, cohesionRadius);

        foreach (var b in boids)
        {
            alignment += b.velocity;
            cohesion += b.position;

            if (b != this)
            {
                if ((position - b.position).magnitude < separationDistance)
                {
                    separation += (position - b.position).normalized;
                    separationCount++;
                }
            }
        }

        cohesion = (cohesion) / boids.Length;
        cohesion = cohesion - position;
        cohesion = Vector3.ClampMagnitude(cohesion, maxSpeed);

        if (separationCount > 0)
            separation = separation / separationCount;
        separation = Vector3.ClampMagnitude(separation, maxSpeed);

        alignment = alignment / boids.Length;
        alignment = Vector3.ClampMagnitude(alignment, maxSpeed);

        // Separation weighs 30 times as much as cohesion and 10 times as much as alignment, so
        // close neighbours dominate the steering.
        mandatory += cohesion * 0.5f + separation * 15f + alignment * 1.5f;
        mandatory = Vector3.ClampMagnitude(mandatory, maxSpeed);

        // Keeps two thirds of the old velocity: old (3,0,0) with mandatory (0,3,0) gives (2,1,0).
        velocity = (velocity * 2 + mandatory) / 3;

        // Beyond 40 units from the origin, each call adds a unit vector pointing back toward the
        // origin.
        if (position.magnitude > 40)
            velocity += -position.normalized;
    }

    public void Update()
    {

        position += velocity * Time.deltaTime;

        Common.Utilities.Logger.DrawRay(position, separation, Color.green);
        Common.Utilities.Logger.DrawRay(position, cohesion, Color.magenta);
        Common.Utilities.Logger.DrawRay(position, alignment, Color.blue);
    }
}
