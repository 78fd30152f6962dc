/*
 * Fills up to five consumable slots from the saved supplies inventory and spends one unit when a
 * slot is activated. Start loads the inventory, finds the Player and HUD, then calls
 * InsertConsumables, which packs the stocked kinds into the first slots and hides the rest.
 * ActivateConsumable checks the player's current stat, starts a HealthPack or StaminaPack
 * coroutine and writes the decrement back to the inventory. Those coroutines clamp the stat, pause
 * combatants for a frame, refresh the HUD and make the player invincible for one second.
 */
using UnityEngine;
using System.Collections;

public class BackPack : MonoBehaviour
{
    public ConsumableItem[] theItems;
    
    private Player player;
    private HUD hud;

    void Start()
    {
        // The inventory must be loaded before InsertConsumables reads supply counts from it.
        InventoryExtension.Load();

        player = FindObjectOfType(typeof(Player)) as Player;
        hud = FindObjectOfType(typeof(HUD)) as HUD;
        
        InsertConsumables();
    }

    public void InsertConsumables()
    {
        // One flag per slot; theItems needs at least five entries because both loops run over all
        // five.
        bool[] empty = new bool[5];

        for (int i = 0; i < empty.Length; i++)
        {
            empty[i] = true;
        }

        int fhp = InventoryExtension.GetSuppliesItem("Consumable_FHP");
        int lhp = InventoryExtension.GetSuppliesItem("Consumable_LHP");
        int shp = InventoryExtension.GetSuppliesItem("Consumable_SHP");

        // c is the next free slot, so stocked kinds are packed with no gaps: with FHP 0, LHP 2 and
        // SHP 5, slot 0 gets LHP, slot 1 gets SHP and slots 2 to 4 are hidden.
        int c = 0;

        if (fhp > 0)
        {
            empty[c] = false;

            theItems[c].Show(true);
            theItems[c].units = fhp;
            theItems[c].text.Text = fhp.ToString();
            // amount is what HealthPack adds to health before clamping to MaxHealth.
            theItems[c].amount = 1000;
            theItems[c].theType = ConsumableType.Health;
            theItems[c].myName = "Consumable_FHP";

            c++;
        }

        if (lhp > 0)
        {
            empty[c] = false;

            theItems[c].Show(true);
            theItems[c].units = lhp;
            theItems[c].text.Text = lhp.ToString();
            theItems[c].amount = 300;
            theItems[c].theType = ConsumableType.Health;
            theItems[c].myName = "Consumable_LHP";

            c++;
        }

        if (shp > 0)
        {
            empty[c] = false;

            theItems[c].Show(true);
            theItems[c].units = shp;
            theItems[c].text.Text = shp.ToString();
            theItems[c].amount = 100;
            theItems[c].theType = ConsumableType.Health;
            theItems[c].myName = "Consumable_SHP";

            c++;
        }

        // SetSprite runs for every slot, including ones about to be hidden, so each slot's current
        // myName decides its atlas sprite.
        for (int i = 0; i < empty.Length; i++)
        {
            theItems[i].SetSprite();

            if (empty[i])
            {
                theItems[i].Show(false);
            }
        }
    }

    void ActivateConsumable(string ID)
    {
        // ID is a slot index as text; int.Parse throws on non-numeric input, and an index outside
        // theItems throws as well.
        int num = int.Parse(ID);

        switch (theItems[num].theType)
        {
            case ConsumableType.Health:
                {
                    // A pack is used only if units remain and the player is alive but below max
                    // health, so a full or dead player keeps the item.
                    if (theItems[num].units > 0 && player.myStats.Health < player.myStats.MaxHealth && player.myStats.Health > 0)
                    {
                        StartCoroutine(HealthPack(theItems[num].amount));
                        theItems[num].units -= 1;
                        theItems[num].text.Text = theItems[num].units.ToString();

                        InventoryExtension.SetSuppliesItem(theItems[num].myName, -1);
                    }

                    break;
                }
            // The shown InsertConsumables only assigns Health, so this branch depends on a slot
            // whose theType is Stamina being set elsewhere.
            case ConsumableType.Stamina:
                {
                    if (theItems[num].units > 0 && player.myStats.Stamina < player.myStats.MaxStamina && player.myStats.Stamina > 0)
                    {
                        StartCoroutine(StaminaPack(theItems[num].amount));
                        theItems[num].units -= 1;
                        theItems[num].text.Text = theItems[num].units.ToString();

                        InventoryExtension.SetSuppliesItem(theItems[num].myName, -1);
                    }

                    break;
                }
        }

        // Runs after either branch, even when nothing was used, hiding any slot at zero units.
        if (theItems[num].units <= 0)
        {
            theItems[num].Show(false);
        }
    }

    IEnumerator HealthPack(float amount)
    {
        // Example: Health 50, MaxHealth 120 and amount 100 give 150, clamped to 120.
        float newHealth = (player.myStats.Health + amount);

        if (newHealth > player.myStats.MaxHealth)
        {
            newHealth = player.myStats.MaxHealth;
        }

        player.myStats.Health = newHealth;

        // Combatants are paused for one frame around the change, then resumed while the player is
        // invincible for one second.
        player.game.ActivateCombatants(false);
        yield return new WaitForEndOfFrame();

        hud.UpdateHealthBar(player.myStats.HealthPercentage, true);
        player.PieShower();

        player.SetInvincible(true);
        player.game.ActivateCombatants(true);
        yield return new WaitForSeconds(1);

        player.SetInvincible(false);
    }

    IEnumerator StaminaPack(float amount)
    {
        float newStamina = (player.myStats.Stamina + amount);

        if (newStamina > player.myStats.MaxStamina)
        {
            newStamina = player.myStats.MaxStamina;
        }

        player.myStats.Stamina = newStamina;

        player.game.ActivateCombatants(false);
        yield return new WaitForEndOfFrame();

        hud.UpdateStaminaBar(player.myStats.StaminaPercentage, true);
        player.PieShower();

        player.SetInvincible(true);
        player.game.ActivateCombatants(true);
        yield return new WaitForSeconds(1);

        player.SetInvincible(false);
    }
}
