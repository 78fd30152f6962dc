/*
 * Shows a non-negative integer as a row of digit sprites under a "Container" child, with each
 * digit's value used as its sprite's atlas index. Setting Number calls UpdateDisplay.
 * UpdateDisplay reuses or creates sprites, lays them out left to right, shifts the container to
 * follow AnchorPoint and sets Size to the row's extent. Number, Sprites and DefaultMaterial each
 * write two backing fields, while the getters read m_Number, sprites and material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Propulsion/GUI/Number")]
public class Prop_InterfaceNumber : Prop_InterfaceAtlasItem
{
    protected Transform _containter;
    public Material material;
    [SerializeField]
    protected Material _defaultMaterial;
    public List<Prop_InterfaceSprite> sprites = new List<Prop_InterfaceSprite>();
    [SerializeField]
    protected List<Prop_InterfaceSprite> _sprites = new List<Prop_InterfaceSprite>();
    protected float _totalWidth;
    protected float _maxHeight;
    [SerializeField]
    protected Int32 m_Number = -1;
    [SerializeField]
    protected Int32 _number = -1;

    public Prop_AtlasManager Manager
    {
        get
        {
            return Prop_AtlasManager.Instance;
        }
    }

    public List<Prop_InterfaceSprite> Sprites
    {
        get
        {
            return sprites;
        }
        set
        {
            _sprites = value;
            sprites = value;
        }
    }

    protected Transform Container
    {
        get
        {
            if (_containter != null)
            {
                return _containter;
            }

            _containter = this.FindOrCreate("Container", transform);

            return _containter;
        }
    }

    public Material DefaultMaterial
    {
        get
        {
            return material;
        }
        set
        {
            _defaultMaterial = value;
            material = value;
            UpdateSprites();
        }
    }

    public Int32 Number
    {
        get
        {
            return m_Number;
        }
        set
        {
            // Assigning the current value returns early and does not redraw.
            if (m_Number == value)
            {
                return;
            }

            m_Number = value;
            _number = value;
            UpdateDisplay();
        }
    }

    /// <summary>
    /// Each digit is its own child object, placed under Container on this object's layer and given
    /// its own copy of AtlasNames.
    /// </summary>
    private Prop_InterfaceSprite CreateSprite()
    {
        GameObject spriteObject = new GameObject();
        spriteObject.name = "Digit";
        spriteObject.transform.parent = Container;
        spriteObject.layer = gameObject.layer;
        spriteObject.transform.localScale = Vector3.one;
        spriteObject.transform.localPosition = Vector3.zero;

        Prop_InterfaceSprite sprite = spriteObject.AddComponent<Prop_InterfaceSprite>();
        sprite.renderer.material = DefaultMaterial;
        sprite.AtlasNames = new List<String>(AtlasNames);
        return sprite;
    }

    /// <summary>
    /// Empties both sprite lists and then destroys every child, including the container, so
    /// _containter is dropped and Container finds or creates a new one on next use.
    /// </summary>
    public virtual void Reset()
    {
        _sprites.Clear();
        sprites.Clear();

        _containter = null;

        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(transform.GetChild(i).gameObject, true);
        }
        // If Number is non-negative, this rebuilds the digits from scratch.
        UpdateDisplay();
    }

    public virtual void UpdateSprites()
    {
        for (int i = 0; i < Sprites.Count; i++)
        {
            Prop_InterfaceSprite currentSprite = Sprites[i];
            // Pushes the current atlas names and material to every pooled sprite, hidden ones
            // included.
            currentSprite.AtlasNames = AtlasNames;
            currentSprite.GetComponent<MeshRenderer>().sharedMaterial = DefaultMaterial;
        }
    }

    public virtual void UpdateDisplay()
    {
        for (int i = 0; i < Sprites.Count; i++)
        {
            // Every pooled sprite is hidden first. Only as many as the number has digits are shown
            // again, so a shorter number leaves the extras hidden rather than destroyed.
            Sprites[i].renderer.enabled = false;
        }

        if (Number < 0)
        {
            return;
        }

        String numberString = Number.ToString();

        // The pool only grows. An Int32 needs at most 10 digit sprites.
        while (Sprites.Count < numberString.Length)
        {
            Sprites.Add(this.CreateSprite());
        }

        _totalWidth = 0;
        _maxHeight = 0;
        for (int i = 0; i < numberString.Length; i++)
        {
            // Number is non-negative here, so each character is a digit from 0 to 9.
            int index = Convert.ToInt32(numberString.Substring(i, 1));
            Prop_InterfaceSprite sprite = Sprites[i];
            sprite.renderer.enabled = true;
            sprite.Index = index;
            // Sprites are placed by their centres. For "42" with widths 20 and 18, the 4 goes at
            // round(0 + 10) = 10 and the 2 at round(20 + 9) = 29, for a total width of 38.
            sprite.transform.localPosition = new Vector3((float)Mathf.RoundToInt(_totalWidth + (sprite.Atlas.Width / 2f)), 0, 0);
            _totalWidth += sprite.Atlas.Width;
            _maxHeight = Mathf.Max(_maxHeight, sprite.Height);
        }

        float correctionY = 0f;
        float correctionX = 0f;

        // Top anchors shift the row down by half the tallest digit and bottom anchors shift it up;
        // middle anchors leave it at 0.
        if ((AnchorPoint == global::AnchorPoint.TopLeft) || (AnchorPoint == global::AnchorPoint.TopMiddle) || (AnchorPoint == global::AnchorPoint.TopRight))
        {
            correctionY = _maxHeight / -2f;
        }
        else if ((AnchorPoint == global::AnchorPoint.BottomLeft) || (AnchorPoint == global::AnchorPoint.BottomMiddle) || (AnchorPoint == global::AnchorPoint.BottomRight))
        {
            correctionY = _maxHeight / 2f;
        }

        if ((AnchorPoint == global::AnchorPoint.TopRight) || (AnchorPoint == global::AnchorPoint.MiddleRight) || (AnchorPoint == global::AnchorPoint.BottomRight))
        {
            // Right anchors shift the row so that it ends at the origin, and middle anchors centre
            // it; in the example above, MiddleMiddle gives x = -19.
            correctionX = -_totalWidth;
        }
        else if ((AnchorPoint == global::AnchorPoint.TopMiddle) || (AnchorPoint == global::AnchorPoint.MiddleMiddle) || (AnchorPoint == global::AnchorPoint.BottomMiddle))
        {
            correctionX = _totalWidth / -2;
        }

        Container.transform.localPosition = new Vector3(correctionX, correctionY, 0f);
        Size = new Vector2(_totalWidth, _maxHeight);
    }
}
