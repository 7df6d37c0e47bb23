using System;

namespace Marshaler
{
    /// <summary>
    /// Marks a type the server protocol carries.
    /// </summary>
    public class MarshalerAttribute : Attribute
    {
    }
}
