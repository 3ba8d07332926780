using UnityEngine;
using UnityEngine.UI;
public class VolumeChange : MonoBehaviour
{
    Slider slid;
    public Sprite enabled1;
    public Sprite disabled1;
    public Button btn;
    // Start is called before the first frame update
    void Start()
    {
        slid = GetComponent<Slider>();
    }

    // Update is called once per frame
    void Update()
    {
        if(slid.value == 0)
        {
            if(btn.image.sprite != disabled1)
            {
                btn.image.sprite = disabled1;
            }
        }
        else
        {
            if (btn.image.sprite != enabled1)
            {
                btn.image.sprite = enabled1;
            }
        }
    }
}
