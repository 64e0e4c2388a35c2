using System;
using UnityEngine;

/**
 * Аналог объекта Matrix
 *   a - Primarily used to scale the object along the x-axis; also affects rotation.
 *   b - Primarily used to skew the object along the y-axis; also affects rotation.
 *   c - Primarily used to skew the object along the x-axis; also affects rotation.
 *   d - Primarily used to scale the object along the y-axis; also affects rotation.
 *   tx - Primarily used to translate (move) the object along the x-axis.
 *   ty - Primarily used to translate (move) the object along the y-axis.
 *  
 *  │ a,   b,   0 │
 *  │ c,   d,   0 │
 *  │ tx,  ty,  1 │
 */
public class MatrixF : ICloneable, IEquatable<MatrixF> {

    /// <summary>
    /// Fields follow the a,b,c,d,tx,ty layout above; points are row vectors: x' = a*x + c*y + tx,
    /// y' = b*x + d*y + ty.
    /// </summary>
    public float a;
    public float b;
    public float c;
    public float d;
    public float tx;
    public float ty;

    /// <summary>
    /// The defaults give the identity matrix.
    /// </summary>
    public MatrixF(float a = 1, float b = 0, float c = 0, float d = 1, float tx = 0, float ty = 0) {
        this.a = a;
        this.b = b;
        this.c = c;
        this.d = d;
        this.tx = tx;
        this.ty = ty;
    }

    /*------------------------------------------------------------------------------------------*/
    /*  PUBLIC METHODS                                                                          */
    /*------------------------------------------------------------------------------------------*/

    public MatrixF Copy() {
        return new MatrixF(a, b, c, d, tx, ty);
    }

    public object Clone() {
        return Copy();
    }

    public void Identity() {
        a = d = 1.0f;
        b = c = tx = ty = 0.0f;
    }

    /// <summary>
    /// Inverts in place. A singular matrix (determinant 0) is reset to identity instead of
    /// throwing.
    /// </summary>
    public void Invert() {
        // Shortcut with no skew or rotation: only scales and offsets are inverted. Zero scale
        // yields infinity here rather than identity.
        if (b == 0 && c == 0) {
            a = 1.0f / a;
            d = 1.0f / d;
            b = c = 0.0f;
            tx = -a * tx;
            ty = -d * ty;

        } else {
            float a1 = a;
            float b1 = b;
            float c1 = c;
            float d1 = d;
            // Determinant, e.g. a=2,b=0,c=1,d=3 gives 6.
            float n = (a1 * d1) - (b1 * c1);

            if (n == 0) {
                Identity();
                return;
            }

            n = 1.0f / n;

            a = d1 * n;
            b = -b1 * n;
            c = -c1 * n;
            d = a1 * n;

            // Uses the new b and d; ty is computed before tx is overwritten.
            float tx1 = -(b * tx + d * ty);
            tx = -(a * tx + c * ty);
            ty = tx1;
        }
    }

    /// <summary>
    /// Concatenates this matrix with another matrix.
    /// </summary>
    /// <param name="m">The matrix to concatenate with.</param>
    public void Concat(MatrixF m) {
        float a1 = a * m.a;
        float b1 = 0.0f;
        float c1 = 0.0f;
        float d1 = d * m.d;
        float tx1 = tx * m.a + m.tx;
        float ty1 = ty * m.d + m.ty;

        // Skew terms are added only when present, keeping the pure scale and translate case cheap.
        if (b != 0.0f || c != 0.0f || m.b != 0.0f || m.c != 0.0f) {
            a1 += b * m.c;
            d1 += c * m.b;
            b1 += a * m.b + b * m.d;
            c1 += c * m.a + d * m.c;
            ty1 += tx * m.b;
            tx1 += ty * m.c;
        }

        a = a1;
        b = b1;
        c = c1;
        d = d1;
        tx = tx1;
        ty = ty1;
    }

    /// <summary>
    /// Prepends the specified parameters to the current matrix.
    /// </summary>
    /// <param name="scaleX">The factor by which to scale horizontally.</param>
    /// <param name="scaleY">The factor by which to scale vertically.</param>
    /// <param name="rotation">The angle of rotation in radians.</param>
    /// <param name="tx">The number of pixels to translate (shift) to the right along the x axis.</param>
    /// <param name="ty">The number of pixels to translate (shift) to the bottom along the y axis.</param>
    public void CreateBox(float scaleX, float scaleY, float rotation = 0.0f, float tx = 0.0f, float ty = 0.0f) {
        float cos = Mathf.Cos(rotation);
        float sin = Mathf.Sin(rotation);
        a = cos * scaleX;
        b = sin * scaleY;
        c = -sin * scaleX;
        d = cos * scaleY;
        this.tx = tx;
        this.ty = ty;
    }

    /// <summary>
    /// Applies a rotation transformation to the Matrix object.
    /// </summary>
    /// <param name="angle">The rotation angle in radians.</param>

    public void Rotate(float angle) {
        float cos = Mathf.Cos(angle);
        float sin = Mathf.Sin(angle);

        float a1 = a * cos - b * sin;
        float b1 = a * sin + b * cos;
        float c1 = c * cos - d * sin;
        float d1 = c * sin + d * cos;
        float tx1 = tx * cos - ty * sin;
        float ty1 = tx * sin + ty * cos;

        a = a1;
        b = b1;
        c = c1;
        d = d1;
        tx = tx1;
        ty = ty1;
    }

    /// <summary>
    /// Translates the matrix along the x and y axes, as specified by the dx and dy parameters.
    /// </summary>
    /// <param name="dx">The amount of movement along the x axis to the right, in pixels.</param>
    /// <param name="dy">The amount of movement down along the y axis, in pixels.</param>

    public void Translate(float dx, float dy) {
        tx += dx;
        ty += dy;
    }

    /// <summary>
    /// Scales the matrix along the x and y axes, as specified by the sx and sy parameters.
    /// </summary>
    /// <param name="sx">The multiplier to use to scale the object along the x axis.</param>
    /// <param name="sy">The multiplier to use to scale the object along the y axis.</param>

    public void Scale(float sx, float sy) {
        a *= sx;
        b *= sy;
        c *= sx;
        d *= sy;
        tx *= sx;
        ty *= sy;
    }

    /// <summary>
    /// Copies all of the matrix data from the source Matrix object into the calling Matrix object.
    /// </summary>
    /// <param name="matrix">The matrix to copy.</param>

    public void CopyFrom(MatrixF matrix) {
        this.a = matrix.a;
        this.b = matrix.b;
        this.c = matrix.c;
        this.d = matrix.d;
        this.tx = matrix.tx;
        this.ty = matrix.ty;
    }

    /// <summary>
    /// Sets the members of Matrix to the specified values
    /// </summary>

    public void SetTo(float a = 1, float b = 0, float c = 0, float d = 1, float tx = 0, float ty = 0) {
        this.a = a;
        this.b = b;
        this.c = c;
        this.d = d;
        this.tx = tx;
        this.ty = ty;
    }
    
    /// <summary>
    /// Ignores translation, for directions and offsets.
    /// </summary>
    public Vector2 DeltaTransform(Vector2 point) {
        return new Vector2(a * point.x + c * point.y, d * point.y + b * point.x);
    }

    public PointF DeltaTransform(PointF point) {
        return (PointF)new Vector2(a * point.x + c * point.y, d * point.y + b * point.x);
    }

    public Vector2 Transform(Vector2 point) {
        return new Vector2(a * point.x + c * point.y + tx, d * point.y + b * point.x + ty);
    }

    public PointF Transform(PointF point) {
        return (PointF)new Vector2(a * point.x + c * point.y + tx, d * point.y + b * point.x + ty);
    }

    /*------------------------------------------------------------------------------------------*/
    /*  CLASS OVERRIDES                                                                         */
    /*------------------------------------------------------------------------------------------*/

    public bool Equals(MatrixF other) {
        if (ReferenceEquals(null, other))
            return false;

        if (ReferenceEquals(this, other))
            return true;

        // Exact float comparison; nearly equal matrices are not equal.
        return a.Equals(other.a) && b.Equals(other.b) && c.Equals(other.c) && d.Equals(other.d) && tx.Equals(other.tx) && ty.Equals(other.ty);
    }

    public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj))
            return false;

        if (ReferenceEquals(this, obj))
            return true;

        if (obj.GetType() != GetType())
            return false;

        return Equals((MatrixF)obj);
    }

    /// <summary>
    /// Hash uses the same fields Equals does.
    /// </summary>
    public override int GetHashCode() {
        unchecked {
            int hashCode = a.GetHashCode();
            hashCode = (hashCode * 397) ^ b.GetHashCode();
            hashCode = (hashCode * 397) ^ c.GetHashCode();
            hashCode = (hashCode * 397) ^ d.GetHashCode();
            hashCode = (hashCode * 397) ^ tx.GetHashCode();
            hashCode = (hashCode * 397) ^ ty.GetHashCode();

            return hashCode;
        }
    }

    public override string ToString() {
        return string.Format("A: {0}, B: {1}, C: {2}, D: {3}, Tx: {4}, Ty: {5}", a, b, c, d, tx, ty);
    }
}
