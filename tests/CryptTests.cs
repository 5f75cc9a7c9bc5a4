using Xunit;

public class CryptTests
{
    [Fact]
    public void RoundTripUsesTheSecret()
    {
        string secret = Crypt.GenerateKey();
        byte[] body = Crypt.Encrypt("{\"player-id\":7}", secret);

        Assert.Equal("{\"player-id\":7}", Crypt.Decrypt(body, secret));
        Assert.NotEqual("{\"player-id\":7}", System.Text.Encoding.UTF8.GetString(body));
    }
}
