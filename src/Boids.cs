using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The flock that Boid steers by: the boids in it, and those of them within a radius of a point.
/// </summary>
public static class Boids
{
    public static readonly List<Boid> All = new List<Boid>();

    public static Boid[] Sphere(Vector3 center, float radius)
    {
        return All.FindAll(boid => (boid.position - center).magnitude <= radius).ToArray();
    }
}
