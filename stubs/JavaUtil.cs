// Stand-in for the J# runtime's java.util classes, which no registry serves: Article only constructs them.
namespace java.util
{
    public class Vector
    {
    }

    public class HashMap
    {
    }
}
