/*
 * Keeps a RectTransform's size in step with the screen aspect ratio and applies a fixed local
 * scale. Awake registers Update with a screen-change receiver, which OnDestroy unregisters; Unity
 * also calls Update every frame. If enabled, Awake moves all existing children under a new
 * full-stretch "CanvasSafeArea" child that holds a SetCanvasBounds component. This wrapping is
 * skipped if any child already has that component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SizeCanvasToAspectRatio : MonoBehaviour
{
	public float baseSize;

	private RectTransform rt;
	public float scale = 0.1f;

	public bool insertIntermediateCanvasBoundsSetter = true;

	public ScreenChangeReciever reciever = new ScreenChangeReciever();

	private void Awake(){
		rt = GetComponent<RectTransform>();

		reciever.Register(Update);

		if(insertIntermediateCanvasBoundsSetter)
		{
			Transform[] cachedChildren = new Transform[transform.childCount];

			for (int i = 0; i < transform.childCount; i++) {
				var child = transform.GetChild (i);
				if (child.HasComponent<SetCanvasBounds> ()) {
					// One child that already sets canvas bounds cancels the wrapping for all
					// children.
					cachedChildren = null;
					break;
				}
				cachedChildren [i] = child;
			}

			if (!cachedChildren.IsNullOrEmpty ()) {
				var newObj = new GameObject ("CanvasSafeArea", typeof(RectTransform));
				// Passing false keeps local values, so the anchor and offset settings below
				// control the rectangle.
				newObj.transform.SetParent (transform, false);

				var safeAreaRect = newObj.GetComponent<RectTransform> ();

				safeAreaRect.anchorMin = Vector2.zero;
				safeAreaRect.anchorMax = Vector2.one;

				safeAreaRect.offsetMin = Vector2.zero;
				safeAreaRect.offsetMax = Vector2.zero;

				safeAreaRect.pivot = Vector2.one * 0.5f;

				newObj.GetOrCreateComponent<SetCanvasBounds> ().panel = safeAreaRect;

				foreach (var child in cachedChildren) {
					child.SetParent (newObj.transform, false);
				}
			}
		}
	}

	private void OnDestroy(){
		reciever.UnRegister ();
	}

	private void Update(){
		float aspectRatio = Game.aspectRatio;

		// Example: with baseSize 100 and no device scaling, an aspect ratio of 2 gives (200, 100),
		// and 0.5 gives (100, 200).
		Vector2 scaleToSet = Vector2.one * baseSize;

		// Tablet scaling takes priority; the TV scale is used only on devices that are not
		// tablets.
		if (Game.isTablet) {
			scaleToSet *= GlobalReferences.Instance.tabletUIScale;
		}else if(Game.isTV){
			scaleToSet *= GlobalReferences.Instance.tvUIScale;
		}

		if (aspectRatio > 1) {
			scaleToSet.x *= aspectRatio;
		} else {
			scaleToSet.y /= aspectRatio;

		}

		rt.localScale = Vector3.one * scale;
		rt.sizeDelta = scaleToSet;
	}
}
