namespace Newtonsoft.Json
{
    /// <summary>
    /// Specifies how constructors are used when initializing objects during deserialization by the <see cref="JsonSerializer"/>.
    /// </summary>
    public enum ConstructorHandling
    {
        /// <summary>
        /// The first constructor found during deserialization will be used.
        /// Inheriting classes can override this value to requre using the 
        /// default constructor, or to require a constructor with the 
        /// JsonConstructor attribute.
        /// </summary>
        Default,

        /// <summary>
        /// Json.NET will use a non public default constructor before falling back to a
        /// parameterized constructor.  
        /// </summary>
        AllowNonPublicDefaultConstructor
    }
}
