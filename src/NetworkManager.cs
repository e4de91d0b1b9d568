using UnityEngine;
using Sfs2X;
using Sfs2X.Core;

/// <summary>
/// Connection to the game server through the SmartFox client, to the address and port it is
/// given.
/// </summary>
public class NetworkManager
{
    string IPAdress;
    int Port;
    SmartFox sfs;

    public NetworkManager(string ip, int port)
    {
        IPAdress = ip;
        Port = port;
    }

    /// <summary>
    /// Connects; the outcome arrives as a CONNECTION event and is printed.
    /// </summary>
    public void StartSmartFox()
    {
        sfs = new SmartFox();
        sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        sfs.Connect(IPAdress, Port);
    }

    void OnConnection(BaseEvent evt)
    {
        if ((bool)evt.Params["success"])
        {
            Debug.Log("SmartFox 連線成功 : " + IPAdress + ":" + Port);
        }
        else
        {
            Debug.Log("SmartFox 連線失敗 : " + IPAdress + ":" + Port);
        }
    }
}
