using UnityEngine;

// Asks the store to show its review dialog; here it is printed.
public static class NativeReviewRequest
{
	public static void RequestReview()
	{
		Debug.Log("NativeReviewRequest: store review requested");
	}
}
