/*
 * Error message paired with an ErrorCode value, which has no StringEnumConverter attribute of its
 * own.
 */
namespace Inspector.Core.WebDto
{
    public sealed class ErrorDto
    {
        public string Message { get; set; }
        public ErrorCode ErrorCode { get; set; }
    }
}
