// Skeleton: finished under issue 4.
namespace PathFinder2D
{
    public class Grid
    {
    }
}
