/*
 * Checks that the store review is asked for once, on the fifth launch. The counter is read at the
 * start, so only this test's launches are counted.
 */
using UnityEngine.iOS;
using Xunit;

public class ReviewTests : HostTest
{
    [Fact]
    public void AReviewIsAskedOnTheFifthLaunch()
    {
        int asked = Device.storeReviewRequests;
        for (int launch = 1; launch <= 4; launch++)
        {
            Host.Start();
        }
        Assert.Equal(asked, Device.storeReviewRequests);
        Host.Start();
        Assert.Equal(asked + 1, Device.storeReviewRequests);
        Assert.Contains("store review requested", output.ToString());
    }
}
