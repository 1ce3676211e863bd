/*
 * Equipment slot holding one IconItem, with a SlotDropHandler attached on Awake. SetIcon fills the
 * slot and RemoveIcon clears it. RemoveItem passes the item to Equpment, then sends it to the
 * shop's sale list or back into the inventory.
 */
using UnityEngine;

public class EqupmentFrame : MonoBehaviour{

    [SerializeField] protected WearTypes wearType;
    private bool full = false;
    public bool Full{
        // Reports empty whenever IconItem is null, even if the flag was left true.
        get { return full && IconItem!=null; }
        protected set{ this.full = value;}
    }
    public WearTypes WearType{
        get { return wearType; }
    }


    public IconItem IconItem{ get; protected set; }


    void Awake(){
        gameObject.AddComponent<SlotDropHandler>();
    }

    public virtual void SetIcon(IconItem item){
        this.IconItem = item;
        this.Full = true;
    }

    public void RemoveItem(){//头盔 武器 护甲 指环 等栏中的 item 移除
        if( ! Full) return;
        // Captured in a local so the delegate keeps this item even if IconItem changes afterwards.
        IconItem itemToRemove = this.IconItem;
        Equpment.Instance.RemoveItem(itemToRemove, delegate{
            if(UIManager.Instance.ShopActive)
                UIManager.Instance.AddForSale(itemToRemove);
            else{
                Inventory.Instance.AddItem(itemToRemove);
                Inventory.Instance.UpdateIconPosition(itemToRemove);
            }
        }, true);
    }

    public virtual void RemoveIcon(){
        IconItem = null;
        Full = false;
    }

}
