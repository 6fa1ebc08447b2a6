using UnityEngine;

namespace Assets.Scripts.Cam.Effects
{
    /// <summary>
    /// Runs in edit mode as well, so the low-resolution look shows without entering play mode.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof (Camera))]
	[AddComponentMenu("Image Effects/Custom/Retro Size")]
    public class RetroSize : MonoBehaviour
    {
        [Header("Resolution")]
        public int horizontalResolution = 160;
        public int verticalResolution = 144;

        //#######################################################################################

		public void OnRenderImage(RenderTexture src, RenderTexture dest)
		{
            // Enforce minimal permitted resolutions if necessary
            horizontalResolution = Mathf.Clamp(horizontalResolution, 1, 2048);
            // The clamp writes back to the fields every frame, so out-of-range values set in the
            // inspector are replaced with 1 or 2048.
            verticalResolution = Mathf.Clamp(verticalResolution, 1, 2048);
            
            // Create a new temporary surface with the chosen resolutions
            RenderTexture retroRenderTexture = RenderTexture.GetTemporary(horizontalResolution, verticalResolution);

            // Set nearest point sampling for this texture
            retroRenderTexture.filterMode = FilterMode.Point;

            // Blit the original source image data to our temporary texture
            // then back out again to the destination  
            Graphics.Blit(src, retroRenderTexture);
            // With point filtering, each pixel of the small surface becomes a hard-edged block
            // when stretched to dest, for example 160x144 scaled up to full screen.
            Graphics.Blit(retroRenderTexture, dest);
            
            // Release the temporary texture
            RenderTexture.ReleaseTemporary(retroRenderTexture);
        }
    }
}
