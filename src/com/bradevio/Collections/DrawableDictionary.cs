/*
 * Declares an empty abstract base class with no members.
 */
namespace com.bradevio.Collections
{
    public abstract class DrawableDictionary
    {
        
    }
}
