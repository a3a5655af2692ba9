/*
 * Round-trips a small serializable claims class through the JWT library's encoder and decoder with
 * HMAC-SHA256 and DefaultJsonSerializer. It checks that both fields come back and that decoding
 * with a different key throws a signature verification error.
 */
using System;
using JWT;
using JWT.Algorithms;
using JWT.Exceptions;
using Xunit;

namespace Game.Tests
{
    public class JwtSerializerTests : EngineTest
    {
        [Serializable]
        public class Claims
        {
            public string sub;
            public int level;
        }

        [Fact]
        public void TokenRoundTripsThroughTheSerializer()
        {
            var serializer = new DefaultJsonSerializer();
            var urlEncoder = new JwtBase64UrlEncoder();
            var encoder = new JwtEncoder(new HMACSHA256Algorithm(), serializer, urlEncoder);
            string token = encoder.Encode(new Claims { sub = "player", level = 3 }, "secret");

            var decoder = new JwtDecoder(serializer, new JwtValidator(serializer, new UtcDateTimeProvider()), urlEncoder, new HMACSHA256Algorithm());
            // verify set to true makes the decoder check the signature against the key it is
            // given.
            Claims claims = decoder.DecodeToObject<Claims>(token, "secret", verify: true);

            Assert.Equal("player", claims.sub);
            Assert.Equal(3, claims.level);
            Assert.Throws<SignatureVerificationException>(() => decoder.DecodeToObject<Claims>(token, "other", verify: true));
        }
    }
}
