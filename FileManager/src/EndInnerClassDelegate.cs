/*
 * Parameterless void callback signature, internal to the assembly by default accessibility.
 */
namespace FileManager
{
    delegate void EndInnerClassDelegate();
}
