/*
 * Under deferred lighting, this remembers the render target that was active before rendering and
 * copies the camera image into it when the formats match. The image always passes on to the
 * destination.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CopyToScreenRT : MonoBehaviour
{
	private RenderTexture activeRT;

	void OnPreRender()
	{
		if( GetComponent<Camera>().actualRenderingPath == RenderingPath.DeferredLighting )
		{
			activeRT = RenderTexture.active;
		}
		else
		{
			// Clearing this keeps a target saved on an earlier deferred frame from being written
			// to.
			activeRT = null;
		}
	}
	
	void OnRenderImage( RenderTexture src, RenderTexture dest )
	{
		if( GetComponent<Camera>().actualRenderingPath == RenderingPath.DeferredLighting && activeRT )
		{
			if( src.format == activeRT.format )
			{
				Graphics.Blit( src, activeRT );
			}
			else
			{
				Debug.LogWarning( "Cant resolve texture, because of different formats!" );
			}
		}
		
		Graphics.Blit( src, dest );
	}
}
