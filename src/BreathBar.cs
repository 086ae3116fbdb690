/*
 * Shows the parent BuilderController's remaining air as a bar, hidden while air is full (1) or
 * used up (0).
 */
using UnityEngine;

public class BreathBar : MonoBehaviour
{
	private BuilderController builder;
	private Canvas canvas;
	private RectTransform meter;

	private void Start()
	{
		builder = transform.parent.gameObject.GetComponent<BuilderController>();
		canvas = GetComponent<Canvas>();
		meter = transform.Find("bar").gameObject.GetComponent<RectTransform>();
	}

	private void Update()
	{
		// The bar's width is set straight from the air value, so a full bar is one unit wide.
		float air = builder.GetAirLeft();

		// enable or disable
		canvas.enabled = air < 1 && air > 0;

		// make sure it's enabled
		if (canvas.enabled) {
			// set "progress" on meter
			meter.sizeDelta = new Vector2(air, meter.sizeDelta.y);
		}
	}
}
