/*
 * Has no fields of its own, so the outcome travels only in the inherited Success and Error.
 */
namespace Inspector.Core.WebDto
{
    public sealed class DeleteImageResponse : ServerResponse
    {
    }
}
