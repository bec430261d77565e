/*
 * Holds one InAppProduct_Info per gem pack in static fields. Each one links the price and title
 * Text labels of its shop entry once Init is called with that entry's transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class InAppProducts  {


    public static InAppProduct_Info Gempack_40 = new InAppProduct_Info();
    public static InAppProduct_Info Gempack_220 = new InAppProduct_Info();

    public static InAppProduct_Info Gempack_500 = new InAppProduct_Info();
    public static InAppProduct_Info Gempack_1120 = new InAppProduct_Info();
    public static InAppProduct_Info Gempack_3200 = new InAppProduct_Info();
    public static InAppProduct_Info Gempack_7600 = new InAppProduct_Info();
}



public class InAppProduct_Info{

    public Text price_Text;
    public Text title_Text;




    /// <summary>
    /// Price_Txt must be a child of tr_inapp, and Title_Txt a child of tr_inapp's parent.
    /// </summary>
    public void Init(Transform tr_inapp) {
        price_Text = tr_inapp.Find("Price_Txt").GetComponent<Text>();
        title_Text = tr_inapp.parent.Find("Title_Txt").GetComponent<Text>();
    }

}
