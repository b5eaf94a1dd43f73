// Stands in for 2D Toolkit's tk2dSpriteAnimationFrame: one frame of a clip (no image here).
public class tk2dSpriteAnimationFrame
{
}
