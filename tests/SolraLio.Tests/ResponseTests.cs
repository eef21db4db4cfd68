/*
 * Checks MuseResponse reading answers, Handle on an address where nothing listens, and AES round
 * trips, with no server started since the class does not derive from ServerTest.
 */
using System.Collections;
using UnityEngine;
using Xunit;

namespace MelbeTix.Tests
{
	public class ResponseTests
	{
		[Fact]
		public void ParseReadsAnswers() {
			// Objects in result come back as dictionaries and arrays as lists.
			MuseResponse answer = MuseResponse.Parse("{\"success\":true,\"errorCode\":\"0\",\"result\":{\"name\":\"a\",\"list\":[1,2]}}");
			Assert.True(answer.Success);
			Assert.Equal("0", answer.ErrorCode);
			Assert.Equal("a", answer.getResultAsDictionary()["name"]);
			Assert.Equal(2, ((IList) answer.getResultAsDictionary()["list"]).Count);
			Assert.Equal(3, MuseResponse.Parse("{\"success\":true,\"errorCode\":\"0\",\"result\":[1,\"x\",null]}").getResultAsArray().Count);
			Assert.True(MuseResponse.Parse("{\"success\":true,\"errorCode\":\"0\",\"result\":true}").GetResultAsBoolean());

			MuseResponse refused = MuseResponse.Parse("{\"success\":false,\"errorCode\":\"403\",\"errorMessage\":\"no\"}");
			Assert.False(refused.Success);
			Assert.Equal("403", refused.ErrorCode);
			Assert.Equal("no", refused.ErrorMessage);
			Assert.Null(refused.Result);

			// Text that is not JSON, or JSON that is not an object, gives null.
			Assert.Null(MuseResponse.Parse("not json"));
			Assert.Null(MuseResponse.Parse("[1,2]"));
		}

		[Fact]
		public void HandleGivesNullForFailedRequest() {
			// FreePort releases its port, so nothing listens there, the request fails and Handle
			// gives null.
			Assert.Null(MuseResponse.Handle(new WWW("http://127.0.0.1:" + ServerTest.FreePort() + "/x.do", new WWWForm())));
		}

		[Fact]
		public void AesDecryptsItsOwnOutputOnly() {
			// Six hundred characters plus a non-ASCII one span many blocks and multi-byte UTF-8.
			string text = new string('x', 600) + " é";
			Assert.Equal(text, AES.Decrypt(AES.Encrypt(text)));
			Assert.Null(AES.Decrypt("not its output"));
			Assert.Null(AES.Decrypt(System.Convert.ToBase64String(new byte[16])));
		}
	}
}
