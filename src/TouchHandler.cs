using UnityEngine;

public class TouchHandler : MonoBehaviour {

	//describes a radius from the originating Tap event that is 
	//neither interpretted as a swipe or an expected Touch event.
	public float deadZoneRadius;


	private Vector2 startPosition;
	private Vector2 deltaPosition;
	
	private GameController gameController;

	// Use this for initialization
	void Start () {

		gameController = GetComponent<GameController>();
	}
	


	/// <summary>
	/// A release decides the gesture from the total drag of that touch.
	/// </summary>
	void OnPress(bool isDown)
	{
		if(!isDown)
		{
            CheckForSwipeOrTap(UICamera.currentTouch.totalDelta);
		}
	}
	

	/// <summary>
	/// Past the dead zone on either axis the gesture is a swipe, and the larger axis decides its
	/// direction. A tie counts as vertical.
	/// </summary>
	void CheckForSwipeOrTap(Vector2 delta)
	{
        
		if(IsOutsideDeadZone(delta))
		{
            
            Vector2 absDelta = new Vector2(Mathf.Abs(delta.x), Mathf.Abs(delta.y));
            
            if(absDelta.x > absDelta.y)
            {
                //swiped horizontally
                if(delta.x < 0)
                {
                    gameController.HandleInput(TouchEvent.Left);
                }
                else
                {
                    gameController.HandleInput(TouchEvent.Right);
                }
            }
            else if(absDelta.x <= absDelta.y)
            {
                //swiped vertically
                if(delta.y < 0)
                {
                    gameController.HandleInput(TouchEvent.Down);
                }
                else
                {
                    gameController.HandleInput(TouchEvent.Up);
                }
            }
			
		}
		else
		{
			//Not a legit swipe, therefore interpretted as a Tap
			RaycastHit hit;
			
			// Taps are resolved by a 3D physics raycast from the main camera at the last touch
			// position.
			Ray ray = Camera.main.ScreenPointToRay(UICamera.lastTouchPosition);
			
			if(Physics.Raycast(ray, out hit))
			{
				GameObject touched = hit.transform.gameObject;
                
			    gameController.HandleCardTap(touched);
			}
		}
	}
	
	/// <summary>
	/// The dead zone is a square of half-width deadZoneRadius, not a circle. A drag of exactly the
	/// radius still counts as a tap.
	/// </summary>
	bool IsOutsideDeadZone(Vector2 delta)
	{
		if (delta.x > deadZoneRadius || delta.x < -deadZoneRadius || delta.y > deadZoneRadius || delta.y < -deadZoneRadius)
		{
			return true;
		}
		else 
		{
			return false;
		}
	}
}
