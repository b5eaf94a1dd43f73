// Stands in for 2D Toolkit's tk2dSpriteAnimator: plays named clips of its library on its sprite, once each.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation Library;
    bool paused;
    float time;

    public tk2dSpriteAnimationClip CurrentClip { get; private set; }
    public bool Playing { get; private set; }

    public tk2dBaseSprite Sprite
    {
        get
        {
            tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
            return sprite != null ? sprite : gameObject.AddComponent<tk2dSprite>();
        }
    }

    public bool IsPlaying(string name) { return Playing && CurrentClip.name == name; }

    // Plays the current clip again, or the library's first one.
    public void Play()
    {
        if (CurrentClip == null && Library != null && Library.clips.Length > 0) CurrentClip = Library.clips[0];
        if (CurrentClip != null) Begin(CurrentClip);
    }

    // A name the library lacks gets a blank clip of 15 frames at 30 fps.
    public void Play(string name)
    {
        tk2dSpriteAnimationClip clip = null;
        if (Library != null)
            foreach (tk2dSpriteAnimationClip c in Library.clips)
                if (c != null && c.name == name) clip = c;
        Begin(clip ?? new tk2dSpriteAnimationClip { name = name, frames = new tk2dSpriteAnimationFrame[15] });
    }

    public void Pause() { paused = true; }
    public void Resume() { paused = false; }
    public void Stop() { Playing = false; paused = false; }

    void Begin(tk2dSpriteAnimationClip clip)
    {
        CurrentClip = clip;
        Playing = true;
        paused = false;
        time = 0f;
    }

    void Update()
    {
        if (!Playing || paused) return;
        time += Time.deltaTime;
        float length = CurrentClip.frames.Length > 0 && CurrentClip.fps > 0f ? CurrentClip.frames.Length / CurrentClip.fps : 0.5f;
        if (time >= length) Playing = false;
    }
}
