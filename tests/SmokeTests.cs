namespace Lorlara.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void HostStarts()
        {
            using var run = new HostRun();
            string output = run.Play("show");
            Assert.Contains("coins", output);
        }
    }
}
