using UnityEngine;

// Draws meshes queued during the frame. CaptureFlag asks for this frame to be captured; the stand-in
// renders nothing, so there is nothing to capture.
public static class SceneRender
{
	public static bool CaptureFlag;

	// camera is a Camera in Unity; null draws for every camera.
	public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Object camera, int submeshIndex)
	{
		Graphics.DrawMesh(mesh, matrix, material, layer);
	}

	public static void LateUpdate()
	{
	}
}
