/*
 * Renders a second camera layer over the main camera's shared render target, then post-processes
 * that target in place and shows it on screen. Awake caches this camera and a parent camera, and
 * Start calls CheckResources, which builds the vignette, separable blur and chromatic aberration
 * materials; a missing or unsupported shader disables the component. Each frame, OnPreCull swaps
 * in the HUD lighting state, copies the parent's field of view and clip planes, and caps the
 * shadow distance. OnPreRender points this camera at MainCamera.mainRenderTarget. OnPostRender
 * restores lighting and shadow distance, runs blur, vignette and aberration passes on that buffer,
 * blits it to the screen and restores the main camera's saved transform and field of view.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class SecondaryCamera : MonoBehaviour
{
	/// <summary>
	/// Set by CheckSupport when the shader level is 50 or higher and compute shaders exist;
	/// Dx11Support only reports it.
	/// </summary>
	protected bool supportDX11 = false;

    //Required variables for the screen effect
    private Material m_VignetteMaterial;
	/// <summary>
	/// Built by CheckResources and reused on later calls as long as the material still uses the
	/// same shader.
	/// </summary>
	private Material m_SeparableBlurMaterial;
    private Material m_ChromAberrationMaterial;

	//Instead of shader compiler on runtime, set references to shaders on prefabs and search materials beforehand    
	public Shader vignetteShader;
	public Shader separableBlurShader;
    public Shader chromAberrationShader;

	public Shader convertDepthShader;

    /// <summary>
    /// Found in Awake by searching from this object's parent upward, so the object must have a
    /// parent; its field of view and clip planes are copied every frame.
    /// </summary>
    private Camera parentCamera;
    private Camera myCamera;

	/// <summary>
	/// Set by CheckSupport from ARGBHalf render texture support and read by the needHdr overload.
	/// </summary>
	protected bool supportHDRTextures = true;

	/// <summary>
	/// Cleared by NotSupported; CheckResources returns it and logs the auto-disable warning when it
	/// is false.
	/// </summary>
	protected bool isSupported = true;

    //Create the material and test whether we can get it to render
    protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
    {
        // A missing shader only disables the component; isSupported stays true, so CheckResources
        // does not log the auto-disable warning for this case.
        if (!s)
        {
            Debug.Log("Missing shader in " + ToString());
            enabled = false;
            return null;
        }

        // Reuse path: the passed material is returned untouched when its shader matches and is
        // supported.
        if (s.isSupported && m2Create && m2Create.shader == s) return m2Create;

        if (!s.isSupported)
        {
            NotSupported();
            Debug.Log("The shader " + s.ToString() + " on effect " + ToString() + " is not supported on this platform!");
            return null;
        }

        else
        {
            m2Create = new Material(s);
            // DontSave keeps this runtime-created material out of saved scenes.
            m2Create.hideFlags = HideFlags.DontSave;
            if (m2Create) return m2Create;
            else return null;
        }
    }

	protected Material CreateMaterial (Shader s, Material m2Create)
	{
        // Same lookup as CheckShaderAndCreateMaterial, but an unsupported shader only returns
        // null, without disabling the component or logging.
        if (!s)
        {
            Debug.Log("Missing shader in " + ToString());
            return null;
        }

        if (m2Create && (m2Create.shader == s) && (s.isSupported)) return m2Create;

        if (!s.isSupported)
        {
            return null;
        }
        else
        {
            m2Create = new Material(s);
            m2Create.hideFlags = HideFlags.DontSave;
            if (m2Create) return m2Create;
            else return null;
        }
	}




	private void OnEnable()
	{
		// Clears any earlier unsupported flag whenever the component is enabled again.
		isSupported = true;
	}

	protected bool CheckSupport()
	{
		return CheckSupport (false);
	}

	protected void Start (){
		CheckResources();
	}

	protected bool CheckSupport (bool needDepth)
	{
		// Resets the flag first, so a call that passes every check returns true and leaves the
		// component's support state clean.
		isSupported = true;
		supportHDRTextures = SystemInfo.SupportsRenderTextureFormat (RenderTextureFormat.ARGBHalf);
		supportDX11 = SystemInfo.graphicsShaderLevel >= 50 && SystemInfo.supportsComputeShaders;

		if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures)
		{
			NotSupported ();
			return false;
		}

		if (needDepth && !SystemInfo.SupportsRenderTextureFormat (RenderTextureFormat.Depth))
		{
			NotSupported ();
			return false;
		}

		if (needDepth)
        {
            // Asks this camera to render a depth texture, only when the caller needs depth and the
            // format is supported.
            GetComponent<Camera>().depthTextureMode |= DepthTextureMode.Depth;
        }

		return true;
	}

	protected bool CheckSupport (bool needDepth, bool needHdr)
	{
		// Runs the depth checks first; HDR is tested only if they pass, using the flag that call
		// just refreshed.
		if (!CheckSupport(needDepth))
			return false;

		if (needHdr && !supportHDRTextures)
		{
			NotSupported();
			return false;
		}

		return true;
	}
		
	public bool Dx11Support()
	{
		return supportDX11;
	}

	protected void ReportAutoDisable ()
	{
		Debug.LogWarning ("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
	}

	private bool CheckShader (Shader s)
	{
		Debug.Log("The shader " + s.ToString() + " on effect "+ToString()+" is not part of the Unity 3.2+ effects suite anymore. For best performance and quality, please ensure you are using the latest Standard Assets Image Effects (Pro only) package.");

		// Both branches return false; an unsupported shader also disables the component.
		if (!s.isSupported)
		{
			NotSupported();
			return false;
		}
		else
		{
			return false;
		}
	}
		
	protected void NotSupported ()
	{
		// Turning the component off stops Unity from calling its render callbacks; the flag tells
		// CheckResources that support failed.
		enabled = false;
		isSupported = false;
		return;
	}
		
	public bool CheckResources () {

		// The result is ignored here; failure shows up through isSupported, which the material
		// checks below can also clear.
		CheckSupport (false);

		m_VignetteMaterial = CheckShaderAndCreateMaterial(vignetteShader, m_VignetteMaterial);
		m_SeparableBlurMaterial = CheckShaderAndCreateMaterial(separableBlurShader, m_SeparableBlurMaterial);
        m_ChromAberrationMaterial = CheckShaderAndCreateMaterial(chromAberrationShader, m_ChromAberrationMaterial);

        if (!isSupported)
			ReportAutoDisable ();

		return isSupported;
	}

    void Awake()
    {
        // GetComponentInParent on the parent also checks the parent itself, so this camera's own
        // component is never picked.
        parentCamera = transform.parent.GetComponentInParent<Camera>();
        myCamera = GetComponent<Camera>();
    }


    void OnPreCull()
    {
        if (LightingSettings.mainLight != null)
        {
            // The HUD lighting state would also set the main light's rotation, so the rotation is
            // saved and put back to keep the light's direction.
            Quaternion rotateWas = LightingSettings.mainLight.transform.rotation;
            LightingSettings.Instance.postRenderedHudLighting.settings.ApplyState(true);
            LightingSettings.mainLight.transform.rotation = rotateWas;

            myCamera.fieldOfView = parentCamera.fieldOfView;
            myCamera.farClipPlane = parentCamera.farClipPlane;
            myCamera.nearClipPlane = parentCamera.nearClipPlane;
        }

        // The current distance is kept here so OnPostRender can restore it after this camera
        // renders with a short shadow range.
        preRenderShadowDistance = QualitySettings.shadowDistance;
        QualitySettings.shadowDistance = 3;

        // The main camera prepares and captures its frame before this camera draws its layer.
        MainCamera.s_Instance.UpdateAndCaptureSharingFrame();
    }

    void OnPreRender()
    {
        // Clearing only depth keeps the colour already in the shared target, so this camera draws
        // on top of the main image.
        myCamera.clearFlags = CameraClearFlags.Depth;
        myCamera.targetTexture = MainCamera.mainRenderTarget;
    }

    /// <summary>
    /// Starts at 18 only until the first OnPreCull overwrites it.
    /// </summary>
    private float preRenderShadowDistance = 18;

    void OnPostRender()
    {
        if (LightingSettings.mainLight != null)
        {
            // Restores the lighting state that OnPreCull replaced with the HUD lighting.
            LightingSettings.Instance.m_currentState.ApplyState(true);
        }

        QualitySettings.shadowDistance = preRenderShadowDistance;

        var currentBuffer = myCamera.targetTexture;
        // The target is detached before any blits, so the rest of this method works on the buffer
        // through the local reference.
        myCamera.targetTexture = null;

        if (currentBuffer != null)
        {
            if (DebugOptions.PostProcessing)
            {
                LightingState.ScreenEffects screenEffects = LightingSettings.Instance.m_currentState.screenEffects;
                float blurAmount = screenEffects.blur;
                float vignetteAmount = screenEffects.vignette;
                float aberrationAmount = screenEffects.chromaticAberration;
                float blurSpread = 2;

                // A single vignette pass handles both blur and vignette, so either non-zero amount
                // enables it.
                bool vignette = Mathf.Abs(blurAmount) > 0 || Mathf.Abs(vignetteAmount) > 0;

                if (aberrationAmount > 0 || vignette)
                {
                    int scaleX = currentBuffer.width;
                    int scaleY = currentBuffer.height;

                    // Example for 1920x1080: aspect is about 1.778, so x becomes 1.778 and y stays
                    // 1; the lerp halfway to one gives (1.389, 1, 1, 1), and doubling gives
                    // (2.778, 2, 2, 2). A portrait 1080x1920 buffer scales y the same way.
                    float screenAspect = 1f * scaleX / (1f * scaleY);
                    Vector4 screenScale = Vector4.one;
                    if (screenAspect > 1)
                    {
                        screenScale.x *= screenAspect;
                    }
                    else
                    {
                        screenScale.y *= (1f/screenAspect);
                    }
                    screenScale = Vector4.Lerp(screenScale, Vector4.one, 0.5f);
                    screenScale *= 2f;

                    // Intermediate buffer at full size and in the source format; the last pass
                    // reads it and writes back into currentBuffer.
                    RenderTexture chromAberrationBuffer = RenderTexture.GetTemporary(scaleX, scaleY, 0, currentBuffer.format);
                    RenderTexture blurBuffer = null;

                    if (vignette)
                    {
                        if (Mathf.Abs(blurAmount) > 0)
                        {
                            // Blurring runs at half resolution, starting from a downsample made
                            // with pass 0 of the aberration material.
                            blurBuffer = RenderTexture.GetTemporary(scaleX / 2, scaleY / 2, 0, currentBuffer.format);
                            Graphics.Blit(currentBuffer, blurBuffer, m_ChromAberrationMaterial, 0);

                            // Two rounds of a vertical then a horizontal blur. Each pass writes
                            // into a fresh temporary texture and releases the one it read, so only
                            // blurBuffer is held after the loop.
                            for (int i = 0; i < 2; i++)
                            {
                                m_SeparableBlurMaterial.SetVector("offsets", new Vector4(0, blurSpread * 1.0f / 512.0f, 0, 0));
                                RenderTexture buffer2 = RenderTexture.GetTemporary(scaleX / 2, scaleY / 2, 0, currentBuffer.format);
                                Graphics.Blit(blurBuffer, buffer2, m_SeparableBlurMaterial);
                                RenderTexture.ReleaseTemporary(blurBuffer);

                                // The horizontal offset is divided by the aspect ratio; at 1.778
                                // the step of 2/512 becomes about 0.0022.
                                m_SeparableBlurMaterial.SetVector("offsets", new Vector4(blurSpread * 1.0f / 512.0f / screenAspect, 0, 0, 0));

                                blurBuffer = RenderTexture.GetTemporary(scaleX / 2, scaleY / 2, 0, currentBuffer.format);
                                Graphics.Blit(buffer2, blurBuffer, m_SeparableBlurMaterial);
                                RenderTexture.ReleaseTemporary(buffer2);
                            }
                        }

                        // 1/(1-x)-1 turns 0 into 0, 0.5 into 1 and 0.75 into 3, and grows without
                        // limit as x nears 1; at exactly 1 the float division gives infinity.
                        m_VignetteMaterial.SetFloat("_Intensity", 1f / (1f - vignetteAmount) - 1f);
                        m_VignetteMaterial.SetFloat("_Blur", 1f / (1f - blurAmount) - 1f);
                        m_VignetteMaterial.SetFloat("_VignetteRadius", screenEffects.vignetteRadius);
                        // blurBuffer is still null here when the blur amount is zero.
                        m_VignetteMaterial.SetTexture("_VignetteTex", blurBuffer);
                        m_VignetteMaterial.SetVector("_ScreenScale", screenScale);

                        Graphics.Blit(currentBuffer, chromAberrationBuffer, m_VignetteMaterial, 0);
                    }
                    else
                    {
                        // With no vignette the frame is copied unchanged so the aberration pass
                        // has the same input.
                        Graphics.Blit(currentBuffer, chromAberrationBuffer);
                    }

                    m_ChromAberrationMaterial.SetVector("_ScreenScale", screenScale);
                    m_ChromAberrationMaterial.SetFloat("_ChromaticAberration", aberrationAmount);
                    // Samples outside the texture clamp to the edge.
                    chromAberrationBuffer.wrapMode = TextureWrapMode.Clamp;
                
                    // Pass 1 writes the final aberrated image back into the shared target.
                    Graphics.Blit(chromAberrationBuffer, currentBuffer, m_ChromAberrationMaterial, 1);

                    RenderTexture.ReleaseTemporary(chromAberrationBuffer);
                    RenderTexture.ReleaseTemporary(blurBuffer);
                }
            }

            // Runs whether or not post-processing is on; a null destination blits to the screen.
            Graphics.Blit(currentBuffer, (RenderTexture)null);
        }


        // Puts back the field of view, position and rotation saved in MainCamera.cameraStateWas,
        // then clears the override state.
        MainCamera.s_Instance.fovSetter.desiredXFieldOfView = MainCamera.cameraStateWas.fov;

        MainCamera.InstanceTransform.position = MainCamera.cameraStateWas.pos;
        MainCamera.InstanceTransform.rotation = MainCamera.cameraStateWas.rot;

        MainCamera.overrideCameraState = new CameraState();
    }

    public enum AberrationMode
    {
        Simple = 0,
        Advanced = 1,
    }
}
