using UnityEngine;

public class GmMenu : MonoBehaviour
{
    void Start() {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
