/*
 * Declares a contract for objects that expose an integer property identifier.
 */
namespace Velvotra.Config
{
    public interface IPropDescripror
    {
        int Prop_Id { get; }
    }
}
