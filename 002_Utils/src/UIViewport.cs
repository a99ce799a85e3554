using UnityEngine;

/// <summary>
/// Attaching this script to a camera will create an effect where the camera renders into the area described by the
/// top-left and bottom-right transform. The positions of these two game objects will be tracked each frame and will
/// modify the camera accordingly. To put it another way, every extra camera with this script will essentially create
/// a "viewport".
///
/// One fairly common use for this functionality is the ability to create a second mini-map camera. In such case you
/// would want to turn the camera's depth down to '1', expand the viewport, then attach another camera to the main
/// camera, and attach this script to it. It will ensure that the extra camera is drawn on top of the main one, and
/// results in a much more complex overall effect.
/// </summary>

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 leftTop = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 rightBottom = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// Viewport rect in 0..1 units; screen y grows upward, so the bottom edge comes from
			// bottomRight. E.g. on 800x600, leftTop (200,450) and rightBottom (600,150) give
			// (0.25, 0.25, 0.5, 0.5).
			Rect rect = new Rect(leftTop.x / Screen.width, rightBottom.y / Screen.height,
				(rightBottom.x - leftTop.x) / Screen.width, (leftTop.y - rightBottom.y) / Screen.height);

			// Orthographic size follows the inset height so content keeps its scale: fullSize 1 at
			// height 0.5 gives 0.5.
			float size = fullSize * rect.height;

			// Written only when changed, so frames without movement leave the camera untouched.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
