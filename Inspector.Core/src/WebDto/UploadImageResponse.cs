/*
 * Returns the stored image's URL alongside the inherited Success and Error.
 */
namespace Inspector.Core.WebDto
{
    public sealed class UploadImageResponse : ServerResponse
    {
        public string Url { get; set; }
    }
}
