/*
 * Keeps one object alive across scene loads that, on request, posts a numeric state code as the
 * form field "type" to the "sendState" endpoint. The base server address is chosen from the
 * inspector setting when the object starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
public class GameInfoCollector : MonoBehaviourSingleton<GameInfoCollector>
{
    private string ServerAddress = "";
    enum RankServerType
    {
        Server_Test,
        Server_Main
    }
    [SerializeField] string GameCode;
    [SerializeField] RankServerType serverType;
    // Start is called before the first frame update
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
        // ServerAddress is set only here, so sends made before Start runs use an empty base
        // address.
        if (serverType == RankServerType.Server_Test)
            ServerAddress = "http://127.0.0.1:10000/";
        else if (serverType == RankServerType.Server_Main)
            ServerAddress = "http://203.0.113.10:10000/";
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void RequestGameState(int type)
    {
        // Returns at once; the post runs over later frames as a coroutine on this component.
        StartCoroutine(RequestGameStateWWW(type));
    }

    private IEnumerator RequestGameStateWWW(int type)
    {
        WWWForm www_Form = new WWWForm();
        www_Form.AddField("type", type);

        UnityWebRequest www = UnityWebRequest.Post(ServerAddress + "sendState", www_Form);
        yield return www.SendWebRequest();
        // Dispose runs only after the yield above finishes, so the request is not released while
        // it is still in flight.
        www.Dispose();
    }
}
