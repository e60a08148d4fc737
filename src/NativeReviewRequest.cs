/// <summary>
/// Asks the platform for the store's review dialog.
/// </summary>
public class NativeReviewRequest
{
public static void RequestReview()
{
UnityEngine.iOS.Device.RequestStoreReview();
}
}
