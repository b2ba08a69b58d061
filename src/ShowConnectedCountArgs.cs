using UnityEngine;

// Event payload for the connected-count label: whether it shows, where (world position) and the count.
public struct ShowConnectedCountArgs
{
    public bool isShow;
    public Vector3 uiPos;
    public int count;

    public ShowConnectedCountArgs(bool isShow, Vector3 uiPos, int count)
    {
        this.isShow = isShow;
        this.uiPos = uiPos;
        this.count = count;
    }
}
