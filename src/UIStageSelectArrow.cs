/*
 * Bobs a UI element up and down between its starting position and offset units above it, reversing
 * direction at each end. It does this by moving both vertical rect offsets together.
 */
using UnityEngine;

public class UIStageSelectArrow : MonoBehaviour {

	public float offset;
	public float speed;

	/// <summary>
	/// Distance moved in the current sweep, signed with the direction.
	/// </summary>
	private float currOffset;
	private float sign;

	private float bottom;
	private float top;
	private RectTransform rectTransform;
	
	void Start () {
		rectTransform = GetComponent<RectTransform>();
		sign = 1;
		
		// Starting vertical edges; both shift by the same step, so the height stays fixed.
		this.bottom = rectTransform.offsetMin.y;
		this.top = rectTransform.offsetMax.y;
		
		rectTransform = GetComponent<RectTransform>();
	}
	
	void Update () {
		float speedStep = speed * Time.deltaTime * sign;
		bool finish = false;
		// The last step of a sweep is clamped to land exactly at offset. With offset 10 and steps
		// of 3, moves go 3, 6, 9, then 1 to reach 10, after which the direction flips.
		if (Mathf.Abs(speedStep) + Mathf.Abs(currOffset) > offset) {
			speedStep = (offset - Mathf.Abs(currOffset)) * sign;
			finish = true;
		}
		
		bottom += speedStep;
		top += speedStep;
		
		rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, bottom);
		rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, top);
		
		if (finish) {

			currOffset = 0;
			sign = -sign;
		}
		else {
			currOffset += speedStep;
		}
	}
}
