// Stand-in for the VoxelBusters utility namespace: the completion callbacks that the game-services
// stand-in answers through.
namespace VoxelBusters.Utility {
    public delegate void CompletionHandler(bool success, string error);

    public delegate void ErrorHandler(string error);
}
