// Engine stand-in: rendering, UI and sound draw and play nothing. A material keeps the values set on
// it, and each sound that a source starts prints a line. Not the engine itself; see README.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public Material material;
	}

	public class Material : Object
	{
		readonly Dictionary<int, object> values = new Dictionary<int, object>();

		public void SetColor(string property, Color c)
		{
			values[Shader.PropertyToID(property)] = c;
		}

		public void SetFloat(int id, float f)
		{
			values[id] = f;
		}

		public Color GetColor(string property) => (Color)values[Shader.PropertyToID(property)];
		public float GetFloat(string property) => (float)values[Shader.PropertyToID(property)];
	}

	public static class Shader
	{
		static Dictionary<string, int> ids = new Dictionary<string, int>();

		public static int PropertyToID(string property)
		{
			if (!ids.TryGetValue(property, out int id))
				ids[property] = id = ids.Count;
			return id;
		}
	}

	public class RenderTexture : Object
	{
	}

	public static class Graphics
	{
		public static void Blit(RenderTexture source, RenderTexture dest)
		{
		}

		public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
		{
		}
	}

	public class Camera : Behaviour
	{
		// The first active camera.
		public static Camera main => Engine.Active<Camera>().FirstOrDefault();
	}

	public class Canvas : Behaviour
	{
	}

	public static class Debug
	{
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
		{
		}
	}

	// A named blank placeholder.
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1;

		public void Play()
		{
			Console.WriteLine($"  sound: {gameObject.name} plays {clip?.name}{(loop ? " (loop)" : "")}");
		}

		public void Stop()
		{
		}

		public void PlayOneShot(AudioClip c)
		{
			Console.WriteLine($"  sound: {gameObject.name} plays {c?.name}");
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public Color color;
		public RectTransform rectTransform => (RectTransform)transform;
	}
}
