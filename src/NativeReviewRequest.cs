/// <summary>
/// Placeholder for the store review request; RequestReview currently does nothing.
/// </summary>
public class NativeReviewRequest
{
public static void RequestReview()
{
}
}
