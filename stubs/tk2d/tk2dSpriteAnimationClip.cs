// Stands in for 2D Toolkit's tk2dSpriteAnimationClip: a named run of frames at a frame rate.
public class tk2dSpriteAnimationClip
{
    public string name;
    public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
    public float fps = 30f;
}
