/*
 * Interface exposing one untyped Value that can be read and written.
 */
namespace SYROTO.Runtime.Property
{
    public interface IPorperty
    {
        object Value { get; set; }
    }
}
