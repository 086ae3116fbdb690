using UnityEngine;

public class BlackOut : MonoBehaviour
{
	/// <summary>
	/// Sets the fade direction; at 0.5 per second, a full fade in or out takes two seconds.
	/// </summary>
	public static bool black_out = false;
	public Material blackOutMat;

	/// <summary>
	/// Fade level from 0 to 1, shared by every instance; the shader gets its cube, so 0.5 shows as
	/// 0.125.
	/// </summary>
	private static float amount;

	private int black_out_id;

	private void Awake()
	{
		amount = 0;
		black_out_id = Shader.PropertyToID("_BlackOutIntensity");
	}

	public static float GetAmount()
	{
		return amount;
	}

	public static void SetAmount(float f)
	{
		amount = f;
	}

	// Postprocessing; apply a black out filter
	private void OnRenderImage(RenderTexture src, RenderTexture dst)
	{
		// constrain the amount between 0 and 1
		amount = Mathf.Clamp(amount + Time.deltaTime * 0.5f * (black_out ? 1 : -1), 0.0f, 1.0f);

		// set postprocessing filter
		if (amount > 0.0f) {
			// update the value in the material
			blackOutMat.SetFloat(black_out_id, Mathf.Pow(amount, 3));

			// apply black out
			Graphics.Blit(src, dst, blackOutMat);
		} else {
			Graphics.Blit(src, dst);
		}
	}
}
