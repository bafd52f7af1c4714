/*
 * Sizes an orthographic camera so the world is drawn at a whole-number pixel scale, and makes it
 * follow a target on a grid that matches that scale. Start works out the scale, and Update does so
 * again whenever the window size differs from the stored one.
 */
using UnityEngine;

public class PixelPerfectCam : MonoBehaviour 
{
	//This camera will always darw this many pixels horizontally.
	public Vector2 targetViewportSizeInPixels = new Vector2(480, 320);

	//set these to your targeted size -- 16 pixels per unit is typical for a pixel perfect game
	public bool lockToPixels = true;
	public float pixelsPerUnit = 32;

	public GameObject followTarget;

	private float _pixelLockedPPU = 32;

	private Camera _camera;

	private int _currentScreenWidth;
	private int _currentScreenHeight;

	private Vector2 _winSize;

	// Use this for initialization
	protected void Start () {
		_camera = GetComponent<Camera>();

		if(!_camera)
		{
			Debug.LogWarning("No camera for pixel perfect cam to use");
		}
		else
		{
			_camera.orthographic = true;
			ResizeCamToTargetSize();
		}
		
	}
	
	public void ResizeCamToTargetSize()
	{
        

			if(_currentScreenWidth!=Screen.width ||
			   _currentScreenHeight!=Screen.height)
			{
				float sizeRatioHoriz = Screen.width/targetViewportSizeInPixels.x;
				float sizeRatioVert = Screen.height/targetViewportSizeInPixels.y;

				float viewPortSizeTarget = 0;

				if(sizeRatioHoriz>sizeRatioVert)
				{
					viewPortSizeTarget = sizeRatioVert;
				}
				else
				{
					viewPortSizeTarget = sizeRatioHoriz;
				}

				// Takes the smaller ratio, floored and kept at least 1: at 1024x768 with a 480x320
				// target the ratios are 2.13 and 2.4, giving 2.
				int viewPortSizeInIntMultiples = Mathf.FloorToInt(viewPortSizeTarget);
			
				if(viewPortSizeInIntMultiples < 1)
				{
					viewPortSizeInIntMultiples = 1;
				}

				// These divisions run on ints, so remainders are dropped: 768/2/2 gives 192, and
				// 192/32 makes an orthographic size of 6 units.
				float targetViewportHalfHeightInPixels = Screen.height / 2 / viewPortSizeInIntMultiples;
			
				float newPPU = targetViewportHalfHeightInPixels/pixelsPerUnit;
			
				_camera.orthographicSize = newPPU;
				// Screen pixels per world unit at this scale, 2 x 32 = 64, used to snap the follow
				// position.
				_pixelLockedPPU = viewPortSizeInIntMultiples*pixelsPerUnit;

			}
            

		_winSize = new Vector2(Screen.width, Screen.height);
	}

	// Update is called once per frame
	public void Update () 
	{

		if(_camera && (_winSize.x!=Screen.width || _winSize.y!=Screen.height))
		{
			ResizeCamToTargetSize();
		}

		if(_camera && followTarget)
		{
			Vector2 newPosition = new Vector2(followTarget.transform.position.x, followTarget.transform.position.y);
			

			// Rounds to the nearest screen pixel: x = 1.23 at 64 becomes 78.72, then 79, and 79/64
			// = 1.234375 units.
			float xPos = Mathf.Round(_pixelLockedPPU*newPosition.x);
			float yPos = Mathf.Round(_pixelLockedPPU*newPosition.y);
		
			_camera.transform.position = new Vector3(xPos/_pixelLockedPPU, 
			                                         yPos/_pixelLockedPPU, 
			                                         _camera.transform.position.z);
		}
	}




}
