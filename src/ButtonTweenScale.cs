/*
 * Shrinks the button to ScaleFactor of unit scale on pointer down and tweens it back on pointer
 * up, but only while the button is interactable.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonTweenScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	private Button _button;
	
	public float ScaleFactor = 0.9f;
	public float TweenDuration = 0.1f;

	private void Awake() {
		_button = GetComponent<Button>();
	}

	public void OnPointerDown(PointerEventData eventData){
		if (_button.interactable)
			transform.DOScale(Vector3.one * ScaleFactor, TweenDuration);
	}

	public void OnPointerUp(PointerEventData eventData){
		// Restores to Vector3.one, not to whatever scale the button had before pressing.
		if (_button.interactable)
			transform.DOScale(Vector3.one, TweenDuration);
	}
}
