/*
 * Checks a token sent as JSON and answers with a bare status code: 400 when the body does not read
 * into TokenData, 204 when ITokenVerification accepts the token, and 404 when it does not.
 */
using CalvaTra.Server.HttpProtocol;
using CalvaTra.Server.Interfaces;
using Newtonsoft.Json;
using System.ComponentModel.Composition;

namespace CalvaTra.Server.HttpProtocol.Handlers
{
    [Export]
    class VerifyTokenHandler
    {
        [Import]
        public ITokenVerification Tokens { get; set; }

        public void Process(Pigeon.Server.ServerRequest request)
        {
            var data = request.ReadJson<TokenData>();
            if (data == null)
            {
                request.Send(400);
                return;
            }

            var valid = Tokens.VerifyToken(data.Token);
            if (valid)
                request.Send(204);
            else
                request.Send(404);
        }

        /// <summary>
        /// The token is marked required for deserialization, so a body without it does not fill
        /// this type.
        /// </summary>
        [JsonObject]
        private class TokenData
        {
            [JsonProperty("token", Required = Required.Always)]
            public string Token { get; set; }
        }
    }
}
