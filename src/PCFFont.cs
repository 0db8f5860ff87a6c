using UnityEngine;

// The game's pixel font: the shared materials its text is drawn with, made once.
public class PCFFont
{
	static PCFFont s_instance;

	public static PCFFont Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new PCFFont();
			}
			return s_instance;
		}
	}

	public Material sharedMaterial { get; private set; }

	// For text in the world layers (World, Ground, UI_World3D).
	public Material sharedMaterial_Flyback { get; private set; }

	PCFFont()
	{
		sharedMaterial = new Material(Shader.Find("PCFFont"));
		sharedMaterial_Flyback = new Material(Shader.Find("PCFFont/Flyback"));
	}

	// Game calls it once a frame; in Unity it gave the text shaders the unscaled clock, which nothing
	// draws with here.
	public void Update()
	{
	}
}
