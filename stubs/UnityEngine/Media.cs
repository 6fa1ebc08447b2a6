// Stand-in for the Unity engine: audio, animation, particles, camera, render textures, meshes and UI.
// None of it makes a sound or a picture: each keeps its state and prints a line where the engine would play or show something.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Animation keeps one current clip and its time, and Advance fires each event whose time falls
    /// in the step, wrapping looping clips by their length.
    /// </summary>
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        /// <summary>A disabled source, or one on an inactive object, does not play.</summary>
        public void Play()
        {
            if (!isLive) return;
            isPlaying = true;
            Engine.Log(name, $"plays {clip?.name}(pitch {pitch:0.00}, volume {volume:0.00})");
        }

        public void Stop() => isPlaying = false;
    }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency = 5000;
    }

    /// <summary>A clip of the given length; each event calls its function by name on the animated object.</summary>
    public class AnimationClip : Object
    {
        public float length = 1;
        public bool loop;
        public (float time, string function)[] events = { };
    }

    public class AnimationState
    {
        public int layer;
        internal AnimationClip clip;
    }

    public class Animation : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        Dictionary<string, AnimationState> states;
        AnimationState playing;
        float clipTime;

        public AnimationState this[string name] =>
            (states ??= clips.ToDictionary(c => c.name, c => new AnimationState { clip = c })).GetValueOrDefault(name);

        internal override Component Copy()
        {
            var copy = (Animation)base.Copy();
            copy.states = null;
            copy.playing = null;
            return copy;
        }

        /// <summary>Plays the first clip.</summary>
        public bool Play() => Play(clips[0].name);

        /// <summary>A clip that is already playing goes on from where it is.</summary>
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            if (state != playing)
            {
                playing = state;
                clipTime = 0;
                Engine.Log(name, "animates " + animation);
            }
            return true;
        }

        /// <summary>
        /// fadeLength is ignored and the clip switches at once, where Unity blends the two over
        /// fadeLength seconds.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) => Play(animation);

        public void Stop() => playing = null;

        internal void Advance(float deltaTime)
        {
            if (playing == null) return;
            AnimationClip clip = playing.clip;
            float to = clipTime + deltaTime;
            foreach (var e in clip.events)
                if ((e.time >= clipTime && e.time < to) || (clip.loop && e.time + clip.length >= clipTime && e.time + clip.length < to))
                    gameObject.SendMessage(e.function);
            clipTime = to;
            if (clipTime >= clip.length)
            {
                if (clip.loop) clipTime %= clip.length;
                else playing = null;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
            if (isLive) Engine.Log(name, "emits particles");
        }
    }

    public class Camera : Behaviour { }

    public enum FilterMode { Point }

    public class RenderTexture : Object
    {
        public readonly int width, height;
        public FilterMode filterMode;

        internal RenderTexture(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height);

        /// <summary>
        /// Does nothing here, while Unity hands the texture back to its pool of temporary textures
        /// for GetTemporary to reuse; this GetTemporary always makes a new one.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        /// <summary>Shows nothing; a null dest is the screen, whose image size Engine.shown keeps.</summary>
        public static void Blit(RenderTexture source, RenderTexture dest)
        {
            if (dest == null) Engine.shown = $"{source.width}x{source.height}";
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = { };
        public int[] triangles = { };

        /// <summary>Merges the meshes, each instance's vertices moved by its matrix and its triangles offset.</summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            var used = combine.Where(c => c.mesh != null).ToList();
            var newVertices = new List<Vector3>();
            var newTriangles = new List<int>();
            foreach (CombineInstance c in used)
            {
                newTriangles.AddRange(c.mesh.triangles.Select(i => i + newVertices.Count));
                newVertices.AddRange(c.mesh.vertices.Select(v => c.transform.MultiplyPoint(v)));
            }
            vertices = newVertices.ToArray();
            triangles = newTriangles.ToArray();
            Engine.Log("Mesh", $"combines {used.Count} meshes into {vertices.Length} vertices, {triangles.Length / 3} triangles");
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Gets and sets the shared mesh itself, where Unity's getter first gives the filter its
        /// own copy of the shared mesh, so a change made through it here reaches every filter
        /// sharing that mesh.
        /// </summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class MeshRenderer : Component { }

    public class CanvasGroup : Component
    {
        float a = 1;
        /// <summary>Clamped to 0..1.</summary>
        public float alpha { get => a; set => a = Mathf.Clamp(value, 0, 1); }
    }

    public class Sprite : Object { }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        Sprite shownSprite;
        public Color color = Color.white;

        public Sprite sprite
        {
            get => shownSprite;
            set
            {
                if (value != shownSprite) Engine.Log(name, "shows " + value?.name);
                shownSprite = value;
            }
        }
    }

    public class Text : Component
    {
        string shownText = "";
        public Color color = Color.white;

        public string text
        {
            get => shownText;
            set
            {
                if (value != shownText) Engine.Log(name, $"says \"{value}\"");
                shownText = value;
            }
        }
    }
}
