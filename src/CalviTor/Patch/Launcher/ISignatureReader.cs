/*
 * Yields the chunk signature of a basis, as BasisSignatureReader builds it.
 */
namespace CalviTor.Patch.Launcher
{
    internal interface ISignatureReader
    {
        Signature ReadSignature();
    }
}
