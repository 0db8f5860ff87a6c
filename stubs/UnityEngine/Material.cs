// Stand-in for Unity's UnityEngine.Material: renders nothing; keeps its shader and the properties set on it.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Shader shader;

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			CopyPropertiesFromMaterial(source);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void CopyPropertiesFromMaterial(Material source)
		{
			foreach (var p in source.properties) properties[p.Key] = p.Value;
		}

		T Get<T>(string name, T fallback) => properties.TryGetValue(name, out object v) && v is T t ? t : fallback;

		public void SetColor(string name, Color value) { properties[name] = value; }
		public Color GetColor(string name) => Get(name, Color.white);
		public void SetFloat(string name, float value) { properties[name] = value; }
		public float GetFloat(string name) => Get(name, 0f);
		public void SetTexture(string name, Texture value) { properties[name] = value; }
		public Texture GetTexture(string name) => Get<Texture>(name, null);
		public void SetVector(string name, Vector4 value) { properties[name] = value; }
	}
}
