/*
 * Three texture-deletion options, NONE, CLOSE and SCENE, valued 0–2.
 */
#pragma warning disable 219  // Warning CS0219: The variable `XXXXXX' is assigned but its value is never used

    public enum TextureDelete
    {
        NONE,
        CLOSE,
        SCENE,
    }
