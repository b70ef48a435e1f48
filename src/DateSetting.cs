/*
 * Extension methods that change one axis of a Transform's position, rotation or scale, one axis of
 * a Rigidbody's velocity, or the alpha of a Text, Image or Material colour. Each reads the current
 * vector or colour, builds a new one with a single component replaced or offset, and assigns it
 * back. Unity returns these properties as struct copies, so their fields can't be set in place.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class DateSetting {
     

    /// <summary>
    /// Adds to the local Y rather than replacing it: localPosition (1, 2, 3) with y 0.5 becomes (1,
    /// 2.5, 3).
    /// </summary>
    public static void AddLocalPositionY(this Transform transform, float y) {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + y, transform.localPosition.z);
    }

    /// <summary>
    /// The local setters work in the parent's space, while the SetPosition methods below work in
    /// world space. Under a moved or scaled parent, the same number places the object differently.
    /// </summary>
    public static void SetLocalPositionX(this Transform transform, float x) {
        transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
    }

    public static void SetLocalPositionY(this Transform transform, float y) {
        transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
    }

    public static void SetLocalPositionZ(this Transform transform, float z) {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
    }

    public static void SetPositionX(this Transform transform, float x) {
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }

    public static void SetPositionY(this Transform transform, float y){
        transform.position = new Vector3(transform.position.x, y, transform.position.z);
    }

    public static void SetPositionZ(this Transform transform, float z){
        transform.position = new Vector3(transform.position.x, transform.position.y, z);
    }

    /// <summary>
    /// The untouched axes are written back as Unity reports them from the stored rotation. Those
    /// values can differ from the ones last assigned, such as 350 for -10, though they describe the
    /// same orientation.
    /// </summary>
    public static void SetLocalEulerAnglesX(this Transform transform, float x) {
        transform.localEulerAngles = new Vector3(x, transform.localEulerAngles.y, transform.localEulerAngles.z);
    }

    public static void SetLocalEulerAnglesY(this Transform transform, float y) {
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, y, transform.localEulerAngles.z);
    }

    public static void SetLocalEulerAnglesZ(this Transform transform, float z) {
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, z);
    }

    /// <summary>
    /// Angles here are measured against world axes, not the parent's.
    /// </summary>
    public static void SetEulerAnglesX(this Transform transform, float x) {
        transform.eulerAngles = new Vector3(x, transform.eulerAngles.y, transform.eulerAngles.z);
    }

    public static void SetEulerAnglesY(this Transform transform, float y) {
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, y, transform.eulerAngles.z);
    }

    public static void SetEulerAnglesZ(this Transform transform, float z) {
        transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, z);
    }

    /// <summary>
    /// Scale is local, so the visible size also depends on each parent's scale.
    /// </summary>
    public static void SetLocalScaleX(this Transform transform, float x) {
        transform.localScale = new Vector3(x, transform.localScale.y, transform.localScale.z);
    }

    public static void SetLocalScaleY(this Transform transform, float y) {
        transform.localScale = new Vector3(transform.localScale.x, y, transform.localScale.z);
    }

    public static void SetLocalScaleZ(this Transform transform, float z) {
        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, z);
    }

    /// <summary>
    /// Assigns velocity directly, replacing that axis whatever the body's mass or the forces
    /// applied this step.
    /// </summary>
    public static void SetVelocityX(this Rigidbody rigidbody, float x) {
        rigidbody.velocity = new Vector3(x, rigidbody.velocity.y, rigidbody.velocity.z);
    }

    public static void SetVelocityY(this Rigidbody rigidbody, float y) {
        rigidbody.velocity = new Vector3(rigidbody.velocity.x, y, rigidbody.velocity.z);
    }

    public static void SetVelocityZ(this Rigidbody rigidbody, float z) {
        rigidbody.velocity = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y, z);
    }

    /// <summary>
    /// Offsets one axis: velocity (2, 0, 0) with AddVelocityX(3) becomes (5, 0, 0), a change
    /// independent of mass.
    /// </summary>
    public static void AddVelocityX(this Rigidbody rigidbody, float x) {
        rigidbody.velocity = new Vector3(rigidbody.velocity.x + x, rigidbody.velocity.y, rigidbody.velocity.z);
    }

    public static void AddVelocityY(this Rigidbody rigidbody, float y) {
        rigidbody.velocity = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y + y, rigidbody.velocity.z);
    }

    public static void AddVelocityZ(this Rigidbody rigidbody, float z) {
        rigidbody.velocity = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y, rigidbody.velocity.z + z);
    }

    /// <summary>
    /// Keeps the RGB channels and sets alpha on Unity's 0 to 1 scale: 0 hides the text and 1 makes
    /// it opaque.
    /// </summary>
    public static void SetTextA(this Text text, float a) {
        text.color = new Color(text.color.r, text.color.g, text.color.b, a);
    }

    public static void SetImageA(this Image image, float a) {
        image.color = new Color(image.color.r, image.color.g, image.color.b, a);
    }

    /// <summary>
    /// Material.color is the material's main colour, so a material shared by several renderers
    /// changes on all of them.
    /// </summary>
    public static void SetColorA(this Material matrial, float a) {
        matrial.color = new Color(matrial.color.r, matrial.color.g, matrial.color.b, a);
    }
}
