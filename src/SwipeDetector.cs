/*
 * Classifies a swipe of the first touch. The start position is stored when the touch begins, and
 * on the frame it ends, the larger of the vertical and horizontal distances picks the axis, its
 * sign picks the direction, and it must exceed that axis's minimum. Every other frame, and any
 * swipe that is too short, returns None, so GetSwipeDirection must be called every frame to see
 * both phases.
 */
using UnityEngine;
 
public class SwipeDetector : MonoBehaviour {
	public enum SwipeDirection {None,Up,Down,Left,Right};
	private Vector2 startPos;
	public float minSwipeDistY = 75;
	public float minSwipeDistX = 75;
	private bool moved = false;
	
	public void Reset(){
		startPos = Vector3.zero;		
	}		
	
	public SwipeDirection GetSwipeDirection(){
	    var dir = SwipeDirection.None;

	    if (Input.touchCount > 0) 
	    {
	   		var touch = Input.touches[0];
	   		Debug.Log("touch: " + touch.position);
			switch (touch.phase)
			{
			    case TouchPhase.Began :
			        /* this is a new touch */
			        startPos = touch.position;
			        break;
		        case TouchPhase.Ended :
		            /* The touch is being lifted */
		            float swipeDistVertical = (new Vector3(0, touch.position.y, 0) - new Vector3(0, startPos.y, 0)).magnitude;
		            float swipeDistHorizontal = (new Vector3(touch.position.x, 0, 0) - new Vector3(startPos.x, 0, 0)).magnitude;
		            if (swipeDistVertical > swipeDistHorizontal)
		            {
		                if (swipeDistVertical > minSwipeDistY)
		                {
		                    float swipeValue = Mathf.Sign(touch.position.y - startPos.y);
		                    if (swipeValue > 0)
		                    {
		                        // Top swipe
		                        dir = SwipeDirection.Up;
		                    }
		                    else if (swipeValue < 0)
		                    {
		                        dir = SwipeDirection.Down;
		                    }
		                }
		            }
		            else if (swipeDistHorizontal > minSwipeDistX)
		            {
		                float swipeValue = Mathf.Sign(touch.position.x - startPos.x);
		                if (swipeValue > 0)
		                {
		                    // Right swipe
		                    dir = SwipeDirection.Right;
		                }
		                else if (swipeValue < 0)
		                {
		                    dir = SwipeDirection.Left;
		                }
		            }
		        	
		            break;
			}
		}
	    return dir;
	}
}
