/*
 * A UI pointer click on this object passes the stored sender and senderGameObject to the
 * ItemClickEvent subscribers; with no subscriber the click does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public delegate void ItemClick(object sender, GameObject parent);

/// <summary>
/// 物品点击，点击时把sender和senderGameObject交给ItemClickEvent
/// </summary>
public class ItemClickCtrl : MonoBehaviour, IPointerClickHandler
{
    public object sender;
    public GameObject senderGameObject;
    public event ItemClick ItemClickEvent;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (ItemClickEvent != null)
        {
            ItemClickEvent(sender, senderGameObject);
        }
    }
}
