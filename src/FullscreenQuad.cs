/*
 * Draws a tinted quad over the whole screen in pixel coordinates with immediate-mode GL.
 */
using UnityEngine;

public class FullscreenQuad : MonoBehaviour
{
	private static Material m_Material = null;
	
	public static void DrawFullScreenQuad(Color color, float alpha)
	{
		DrawFullScreenQuad(color, alpha, 0f);
	}
	
	public static void DrawFullScreenQuad(Color color, float alpha, float zoffset)
	{
		if (m_Material == null)
		{
			// Loaded and cloned once, then reused, so setting its colour leaves the asset
			// untouched.
			m_Material = Instantiate(Resources.Load("Materials/TransitionMaterial")) as Material;
		}
		
		// alpha replaces the colour's own alpha.
		color.a = alpha;
		GL.PushMatrix();
		
		m_Material.color = color;
		m_Material.SetPass(0);

		GL.LoadPixelMatrix();
		GL.Viewport(new Rect(0, 0, Screen.width, Screen.height));
		
		GL.Begin(GL.QUADS);
		GL.Vertex3(0, 0, zoffset);
		GL.Vertex3(0, Screen.height, zoffset);
		GL.Vertex3(Screen.width, Screen.height, zoffset);
		GL.Vertex3(Screen.width, 0, zoffset);
		GL.End();

		GL.PopMatrix();
	}
}
