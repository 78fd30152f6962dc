/*
 * One backpack slot: Show toggles its visibility and clickability, and SetSprite picks its atlas
 * image from myName.
 */
using UnityEngine;

public class ConsumableItem : MonoBehaviour
{
    public int units;
    public float amount;
    public ConsumableType theType;
    public Prop_InterfaceText text;

    public string myName;

    private Prop_InterfaceButton self;

    void Awake()
    {
        self = GetComponent<Prop_InterfaceButton>();
    }

    public void Show(bool show)
    {
        text.renderer.enabled = show;
        renderer.enabled = show;
        collider.enabled = show;
    }

    public void SetSprite()
    {
        // Needs Awake to have cached the button; the sprite name is the lowercased myName after a
        // fixed prefix.
        self.atlasNames[0] = "InventoryItems/inv_" + myName.ToLower();
        self.UpdateMesh();
    }
}
