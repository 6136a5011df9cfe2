using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

// The Playblazer stand-in through HTTP: the key is checked and a profile keeps what was posted.
[Collection("Game")]
public class PlayblazerServerTests
{
	[Fact]
	public void AWrongSecretKeyIsRefused()
	{
		PlayblazerServer.Server server = new PlayblazerServer.Server();
		string url = server.Start();
		try
		{
			JObject reply = JObject.Parse(new HttpClient().GetStringAsync(url + "robotboxing/timer/current_time?secret_key=wrong").Result);
			Assert.Equal("error", (string)reply["status"]);
			Assert.Equal(-10001, (int)reply["error"]["code"]);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void ACreatedProfileHoldsWhatWasPosted()
	{
		PlayblazerServer.Server server = new PlayblazerServer.Server();
		string url = server.Start() + "robotboxing/profile/guest/device-1";
		try
		{
			HttpClient client = new HttpClient();
			client.PostAsync(url + "/new", new FormUrlEncodedContent(new Dictionary<string, string> { ["secret_key"] = "local-secret", ["attrib:robot"] = "bluebot" })).Result.Dispose();
			JObject profile = JObject.Parse(client.GetStringAsync(url + "?secret_key=local-secret").Result);
			Assert.Equal("bluebot", (string)profile["attribs"]["robot"]);
			Assert.Equal("device-1", (string)profile["attribs"]["deviceid"]);
			Assert.Equal(1, (int)profile["profile_scores"]["level"]);
			Assert.Equal(5, (float)profile["profile_scores"]["hp"]);
		}
		finally
		{
			server.Stop();
		}
	}
}
