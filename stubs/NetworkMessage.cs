// Stand-in for the networking library's NetworkMessage marker interface: the game's message structs
// (GameMessage.cs) implement it. It is in the global namespace, as GameMessage.cs has no using for it.
public interface NetworkMessage
{
}
