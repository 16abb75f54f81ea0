/*
 * Declares the Property type, which has no fields or methods.
 */
namespace SYROTO.Runtime.Property {
    public class Property {
    }
}
