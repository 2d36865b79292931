// Stand-in for the remote config download: there is no config server here, so GameConfig keeps
// its own values.
using UnityEngine;

public class GameConfigDownloader : MonoBehaviourSingleton<GameConfigDownloader>
{
    public void StartLoadGameConfig()
    {
        Debug.Log("GameConfigDownloader: no config server, GameConfig keeps its values");
    }
}
