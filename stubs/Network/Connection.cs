// Stand-in for the game server's network layer: the type of a client connection, which the
// effect broadcast takes as its source. Nothing here connects.
namespace Network
{
    public class Connection
    {
    }
}
