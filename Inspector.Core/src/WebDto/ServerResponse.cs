/*
 * Base response with a Success flag and an Error string that derived responses inherit.
 */
namespace Inspector.Core.WebDto
{
    public class ServerResponse
    {
        public bool Success { get; set; }

        public string Error { get; set; }
    }
}
