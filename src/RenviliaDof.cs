/*
 * Captures one blurred copy of the camera image into a UITexture. OnDof resets a frame counter,
 * enables the component and hides _onOffObjects, and Update advances the counter. OnRenderImage
 * blurs on the first frame; on the second it disables the component, runs queued callbacks once
 * and shows the objects again. The blur is two Blit passes, vertical then horizontal, through a
 * material built from _shader.
 */
using UnityEngine;

public class RenviliaDof : MonoBehaviour
{
	protected int			_activeDof	= 0;

	public	int				_renderTargetSize			= 128;
	protected RenderTexture	_tmp;
	public	RenderTexture	_renderTexture;

	public	int				_blurPass					= 4;
	public	float			_maxBlurSpread				= 1.75f;
	public	Material		_material;
	
	private	float			widthOverHeight 			= 1.25f;
	private	float 			oneOverBaseSize 			= 1.0f / 512.0f;

	protected bool			_isShaderSupport			= true;

	public	UITexture		_uiTexture;
	public	Shader			_shader;
	public 	Shader			_normalShader;
	
	protected Static.function _callBack;
	public	Static.function	CallBack
	{
		get{ return _callBack; }
		// Assigning adds to the delegate rather than replacing it. The delegate is cleared before
		// invoking, so handlers added during the call wait for the next capture.
		set { _callBack += value;	}
	}
	
	public	GameObject[]	_onOffObjects		= new GameObject[0];

	void Awake()
	{
		InstanceAvatar.Add(this);
	}
	
	void Start()
	{
		_isShaderSupport = _shader.isSupported;
		ClearResource();
		// OnRenderImage and Update do not run while disabled, so nothing happens until OnDof.
		enabled = false;
	}

	void OnDestroy()
	{
		ClearResource();
		InstanceAvatar.Remove<RenviliaDof>();
	}

	void Update()
	{
		++_activeDof;
	}

	void OnEnable() {
		_activeDof = 0;
	}

	protected void ClearResource()
	{
		RenderTexture.ReleaseTemporary( _tmp );
		_tmp = null;
		// Destroyed Unity objects compare as null, so the checks in OnBlurDof and CreateMaterial
		// rebuild them on the next blur.
		if( _renderTexture != null ) { Destroy( _renderTexture ); }
		if( _material != null ) { Destroy( _material ); }
	}

	public void	OnDof()
	{
		_activeDof	= 0;
		this.enabled = true;
		OnOffObjects( false );
	}

	public void OffDof()
	{
		this.enabled = false;
		if( _uiTexture != null )
		{
			_uiTexture.enabled = false;
		}
	}

	public void	OnOffObjects( bool onOff )
	{
		foreach( GameObject go in _onOffObjects )
		{
			go.SetActive( onOff );
		}
	}

	void OnRenderImage( RenderTexture source, RenderTexture destination )
	{
		// The counter reaches 1 on the first rendered frame after enabling, because Update runs
		// before rendering.
		switch( _activeDof )
		{
		case 1:
			OnBlurDof( source, destination, _blurPass, _maxBlurSpread );
			break;
		case 2:
			this.enabled = false;
			if( _callBack != null )
			{
				Static.function temp	= _callBack;
				_callBack				= null;
				temp.Invoke();
			}
			OnOffObjects( true );
			break;
		}
	}
	
	protected void OnBlurDof( RenderTexture source, RenderTexture destination, int blurPass, float spread )
	{
		if( _isShaderSupport == false ) return;
		_uiTexture.enabled = true;
		if( !_renderTexture )
		{
			_renderTexture = new RenderTexture (Screen.width, Screen.height, 0);
		}
		_renderTexture.DiscardContents();
		
		// The material is assigned to _uiTexture before Blur, which reads it back from
		// _uiTexture.material.
		_material = CreateMaterial( _material );
		
		if( _uiTexture.material != _material )
		{
			_uiTexture.material = _material;
		}
		
		Blur (source, _renderTexture, Screen.width, Screen.height, blurPass, spread);
		
		Graphics.Blit (source, destination);
		
		if( _uiTexture.mainTexture == null )
		{
			_uiTexture.mainTexture = _renderTexture; 
		}
	}
	
	protected void Blur (RenderTexture from, RenderTexture to, int width, int height, int blurPass, float spread) 
	{
		if( _tmp == null )
			_tmp = RenderTexture.GetTemporary( width, height);
		
		_tmp.DiscardContents( true, false);
		
		// Offsets are the spread per 512 pixels: spread 1.75 gives 1.75/512 vertically, then
		// 1.4/512 horizontally after dividing by 1.25.
		_uiTexture.material.SetVector ("offsets", new Vector4 (0.0f, (spread * oneOverBaseSize), 0.0f, 0.0f));
		Graphics.Blit(from, _tmp, _uiTexture.material );
		
		_uiTexture.material.SetVector ("offsets", new Vector4 ((spread / widthOverHeight) * oneOverBaseSize, 0.0f, 0.0f, 0.0f));
		Graphics.Blit (_tmp, to, _uiTexture.material);
	}
	
	protected Material CreateMaterial (Material m2Create) 
	{
		if (!m2Create) 
		{
			m2Create = new Material (_shader);
			m2Create.hideFlags = HideFlags.DontSave;
		}
		
		if(m2Create)
		{
			return m2Create;
		}
		
		return null;
	}
	
	
}
