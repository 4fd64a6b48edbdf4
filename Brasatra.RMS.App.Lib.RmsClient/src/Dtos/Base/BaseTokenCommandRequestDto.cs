/*
 * Base for token-carrying commands: each subclass fixes the Command name, which is serialized into
 * the JSON body next to Token.
 */
namespace Brasatra.RMS.App.Lib.RmsClient.Dtos.Base
{
    public abstract class BaseTokenCommandRequestDto
    {
        public abstract string Command { get; }
        public string? Token { get; set; }
    }
}
