using UnityEngine;

/// <summary>
/// Has no behaviour of its own beyond the fade setup inherited from GuiALRORIO.
/// </summary>
public class P_FaceBook : GuiALRORIO<P_FaceBook>
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

}
