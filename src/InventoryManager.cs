/*
 * Drives the item-selection screen for shirts, balls and scenarios. It applies equipped materials
 * to scene renderers and the player model, and pushes the shirt and ball materials into
 * PlayerManager. LoadCurrentInventory runs first and chooses between the inventory's default items
 * and the ids saved in PlayerPrefs under "shirt", "ball" and "scenario". The Load Next/Previous
 * methods move a per-category browsing index through the item lists and update a preview renderer,
 * the title and description texts, the shared tick and that category's button. The Set methods
 * save the browsed id and call LoadCurrentItems, so PlayerPrefs holds what is equipped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class InventoryManager : MonoBehaviour {

    /// <summary>
    /// Each entry pairs an item id with a material; the ids are matched against Item.id in the
    /// player's inventory, and list order is browsing order. Each list must be non-empty, since
    /// index 0 is read as a fallback and while browsing.
    /// </summary>
    public List<ItemMaterial> shirts;
    public List<ItemMaterial> balls;
    public List<ItemMaterial> scenarios;
    /// <summary>
    /// Every scene renderer in a category's list receives that category's equipped material when an
    /// item is applied.
    /// </summary>
    public List<Renderer> shirtsRenderers;
    public List<Renderer> ballsRenderers;
    public List<Renderer> scenariosRenderers;
    /// <summary>
    /// Preview renderers show the browsed item, which may differ from the equipped one.
    /// </summary>
    public Renderer inventoryShirt, inventoryScenario, inventoryBall;
    /// <summary>
    /// Material slot 1 of this model is replaced by the equipped shirt.
    /// </summary>
    public SkinnedMeshRenderer playerRenderer;

    [HideInInspector]
    private static InventoryManager instance;

    /// <summary>
    /// Browsing positions in the item lists; they start at 0, only the Load Next/Previous methods
    /// change them, and equipping does not move them.
    /// </summary>
    private int currentShirtIndex = 0;
    private int currentBallIndex = 0;
    private int currentScenarioIndex = 0;

    /// <summary>
    /// Ids of the equipped items, read by the Load...Info methods to show the equipped item's text.
    /// </summary>
    private int currentShirtID = 0;
    private int currentBallID = 0;
    private int currentScenarioID = 0;

    private bool canChange = false;
    private Material currentShirtMaterial;

    public Button shirtBtn, ballBtn, scenarioBtn;

    /// <summary>
    /// Gameplay scenarios, matched to a scenario item by the hash code of their type.
    /// </summary>
    public List<Scenario> gameScenarios;
    public Scenario currentScenario;
    /// <summary>
    /// One tick object is shared by all three categories and is shown when the displayed item is
    /// the equipped one.
    /// </summary>
    public GameObject tick;

    public Text itemTitle, itemDescription;
    public static InventoryManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        // A second instance returns here and does not replace the registered one.
        if (Instance != null)
        {
            return;
        }
        instance = this;
    }

    // Load current inventory to main menu in order to set battle instantiation values
    public void LoadCurrentInventory()
    {
        // Defaults are used only when none of the three keys exist; if any one is saved,
        // LoadCurrentItems runs and PlayerPrefs.GetInt yields 0 for the missing ones.
        if(!PlayerPrefs.HasKey("ball") && !PlayerPrefs.HasKey("shirt") && !PlayerPrefs.HasKey("scenario"))
        {
            LoadDefaultItems();
        }
        else
        {
            LoadCurrentItems();
        }

    }

    /// <summary>
    /// Equips the inventory items flagged as default and saves their ids, so the next
    /// LoadCurrentInventory takes the saved-ids path.
    /// </summary>
    private void LoadDefaultItems()
    {
        // The first list entries become fallback materials before the null check, so PlayerManager
        // has materials even when no player is set.
        PlayerManager.Instance.shirtMaterial = shirts[0].material;
        PlayerManager.Instance.ballMaterial = balls[0].material;

        if (PlayerManager.Instance.player == null)
        {
            return;
        }

        // Only items flagged defaultItem are used; if a type has several default items, the last
        // one is applied and saved.
        foreach (Item item in PlayerManager.Instance.player.inventary.items)
        {
            // Find current ball
            if (item.defaultItem)
            {
                // Types are compared by the enum value's GetHashCode against the stored typeID.
                if (item.typeID == ItemType.BALL.GetHashCode())
                {
                    foreach (ItemMaterial ball in balls)
                    {
                        if (ball.id == item.id)
                        {
                            // Default items are applied without changing the browsing index.
                            SetBalls(ball.material, currentIndex: 0);
                        }
                    }
                    // The id is recorded and saved even when no list entry matched, in which case
                    // no material changes.
                    currentBallID = item.id;
                    PlayerPrefs.SetInt("ball", currentBallID);
                }

                // Find current shirt
                if (item.typeID == ItemType.SHIRT.GetHashCode())
                {
                    foreach (ItemMaterial shirt in shirts)
                    {
                        if (shirt.id == item.id)
                        {
                            SetShirts(shirt.material, currentIndex: 0);
                        }
                    }
                    currentShirtID = item.id;
                    PlayerPrefs.SetInt("shirt", currentShirtID);
                }

                // Find current scenario
                if (item.typeID == ItemType.SCENARIO.GetHashCode())
                {
                    foreach (ItemMaterial scenario in scenarios)
                    {
                        if (scenario.id == item.id)
                        {
                            SetScenarios(scenario.material, currentIndex: 0);
                        }
                    }
                    // When several scenarios match the item id, the last one wins.
                    foreach (Scenario s in gameScenarios)
                    {
                        if (s.type.GetHashCode() == item.id)
                        {
                            currentScenario = s;
                        }
                    }
                    currentScenarioID = item.id;
                    print("AKE");
                    PlayerPrefs.SetInt("scenario", currentScenarioID);
                }
       
            }
        }

    }
    /// <summary>
    /// Re-applies the equipped items from the ids saved in PlayerPrefs, both at load and after each
    /// Set call. Unlike LoadDefaultItems it reads the player's inventory without a null check, so a
    /// player must already be set.
    /// </summary>
    private void LoadCurrentItems()
    {
        // These index-0 materials stay in PlayerManager when a saved id matches no owned item; the
        // scene renderers are then left as they were.
        PlayerManager.Instance.shirtMaterial = shirts[0].material;
        PlayerManager.Instance.ballMaterial = balls[0].material;
        // Get already selected shirt, ball and scenario defined in the local memory
        int currentShirt = PlayerPrefs.GetInt("shirt");
        // This local shadows the currentScenario field, which is why the assignment below writes
        // this.currentScenario.
        int currentScenario = PlayerPrefs.GetInt("scenario");
        int currentBall = PlayerPrefs.GetInt("ball");
        foreach (Item item in PlayerManager.Instance.player.inventary.items)
        {
            // Find current ball
            if (item.typeID == ItemType.BALL.GetHashCode())
            {
                // Only an owned item whose id equals the saved id is applied.
                if (item.id == currentBall)
                {
                    // The loop index travels with the material so the matching list position is
                    // known.
                    for (int i = 0; i < balls.Count; i++)
                    {
                        if (balls[i].id == item.id)
                        {
                            SetBalls(balls[i].material, i);
                        }
                    }
                    currentBallID = item.id;
                }
            }

            // Find current shirt
            if (item.typeID == ItemType.SHIRT.GetHashCode())
            {
                if(item.id == currentShirt)
                {
                    for (int i = 0; i < shirts.Count; i++)
                    {
                        if (shirts[i].id == item.id)
                        {
                            SetShirts(shirts[i].material, i);
                        }
                    }
                    currentShirtID = item.id;
                }
            }

            // Find current scenario
            if (item.typeID == ItemType.SCENARIO.GetHashCode())
            {
                
                if (item.id == currentScenario)
                {
                    for (int i = 0; i < scenarios.Count; i++)
                    {
                        if (scenarios[i].id == item.id)
                        {
                            SetScenarios(scenarios[i].material, i);
                        }
                    }

                    foreach (Scenario s in gameScenarios)
                    {
                        print(s.type.GetHashCode() == currentScenario);
                        // Inside this branch item.id equals the saved id, so either could be
                        // compared here.
                        if (s.type.GetHashCode() == currentScenario)
                        {
                            this.currentScenario = s;
                        }
                        currentScenarioID = item.id;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies one shirt material to every shirt renderer, the player model and PlayerManager.
    /// </summary>
    private void SetShirts(Material material, int currentIndex)
    {
        foreach (Renderer shirtsRenderer in shirtsRenderers)
        {
            shirtsRenderer.material = material;
        }
        // Renderer.materials returns a copy of the array, so slot 1 is edited on the copy and the
        // array is assigned back; the model needs at least two material slots.
        Material[] materials = playerRenderer.materials;
        materials[1] = material;
        playerRenderer.materials = materials;
        PlayerManager.Instance.shirtMaterial = material;
    }

    /// <summary>
    /// Scenarios touch only the scene renderers and have no PlayerManager material.
    /// </summary>
    private void SetScenarios(Material material, int currentIndex)
    {
        foreach (Renderer scenariosRenderer in scenariosRenderers)
        {
            scenariosRenderer.material = material;
        }
    }

    /// <summary>
    /// The ball material goes to the ball renderers and to PlayerManager.
    /// </summary>
    private void SetBalls(Material material, int currentIndex)
    {
        foreach (Renderer ballsRenderer in ballsRenderers)
        {
            ballsRenderer.material = material;
        }
        PlayerManager.Instance.ballMaterial = material;
    }

    // Load Next Shirt
    public void LoadNextShirt()
    {
        // Avoid out of range in the next shirt index
        if(currentShirtIndex + 1 >= shirts.Count)
        {
            // Wraps from the last shirt to the first: with 3 shirts, index 2 becomes 0.
            currentShirtIndex = 0;
        }
        else
        {
            currentShirtIndex++;
        }

        // Shows the browsed shirt's text from its inventory item. With quantity 0 the tick is
        // hidden and equipping is disabled; otherwise the tick shows only if this is the saved
        // shirt. If no item matches, the texts, tick and button keep their previous state.
        foreach(Item item in PlayerManager.Instance.player.inventary.items)
        {
            if(item.id == shirts[currentShirtIndex].id && item.quantity == 0)
            {
                itemDescription.text = item.description;
                itemTitle.text = item.title;
                tick.SetActive(false);
                shirtBtn.interactable = false;
                break;
            }
            else if (item.id == shirts[currentShirtIndex].id)
            {
                itemDescription.text = item.description;
                itemTitle.text = item.title;
                // The check uses the saved PlayerPrefs id, not currentShirtID.
                if(item.id == PlayerPrefs.GetInt("shirt"))
                {
                    tick.SetActive(true);
                }
                else
                {
                    tick.SetActive(false);
                }
                
                shirtBtn.interactable = true;
                break;
            }
        }
        // The preview changes whether or not the shirt is owned.
        inventoryShirt.material = shirts[currentShirtIndex].material;

    }

    // Load Previous Shirt
    public void LoadPreviousShirt()
    {
        // Avoid out of range in the previous shirt index
        if (currentShirtIndex == 0)
        {
            // Wraps from the first shirt to the last: with 3 shirts, index 0 becomes 2.
            currentShirtIndex = shirts.Count - 1;
        }
        else
        {
            currentShirtIndex--;
        }

        // Follows the same display rules as LoadNextShirt.
        foreach (Item item in PlayerManager.Instance.player.inventary.items)
        {
            if (item.id == shirts[currentShirtIndex].id && item.quantity == 0)
            {
                itemDescription.text = item.description;
                itemTitle.text = item.title;
                tick.SetActive(false);
                shirtBtn.interactable = false;
                break;
            }
            else if (item.id == shirts[currentShirtIndex].id)
            {
                itemDescription.text = item.description;
                itemTitle.text = item.title;
                if (item.id == PlayerPrefs.GetInt("shirt"))
                {
                    tick.SetActive(true);
                }
                else
                {
                    tick.SetActive(false);
                }
                shirtBtn.interactable = true;
                break;
            }
        }
        inventoryShirt.material = shirts[currentShirtIndex].material;

    }

    // Sets current shirt
    public void SetShirt()
    {
        // Only a matching inventory item with quantity 0 stops equipping; a shirt with no
        // inventory entry is not stopped by this loop.
        foreach (Item item in PlayerManager.Instance.player.inventary.items)
        {
            if (item.id == shirts[currentShirtIndex].id && item.quantity == 0)
            {
                return;
            }
        }

        // The id must be saved before LoadCurrentItems runs, because that method reads it back
        // from PlayerPrefs to apply the materials.
        tick.SetActive(true);

        // Set selected shirt
        PlayerPrefs.SetInt("shirt", shirts[currentShirtIndex].id);

        // Load current shirt
        LoadCurrentItems();
    }

    // Load Next Ball
    public void LoadNextBall()
    {
        // Wraps the same way as LoadNextShirt: with 4 balls, index 3 becomes 0.
        if (currentBallIndex + 1 >= balls.Count)
        {
            currentBallIndex = 0;
        }
        else
        {
            currentBallIndex++;

        }

        // Same display rules as the shirt browser, applied to the ball button.
        foreach (Item item in PlayerManager.Instance.player.inventary.items)
        {
            if (item.id == balls[currentBallIndex].id && item.quantity == 0)
            {
                itemDescription.text = item.description;
                itemTitle.text = item.title;
                tick.SetActive(false);
                ballBtn.interactable = false;
                break;
            }
            else if (item.id == balls[currentBallIndex].id)
            {
                itemDescription.text = item.description;
                itemTitle.text = item.title;
                if (item.id == PlayerPrefs.GetInt("ball"))
                {
                    tick.SetActive(true);
                }
                else
                {
                    tick.SetActive(false);
                }
                ballBtn.interactable = true;
                break;
            }
        }

        inventoryBall.material = balls[currentBallIndex].material;

    }
    // Load Previous Ball
    public void LoadPreviousBall()
    {
        // Avoid out of range in the previous ball index
        if (currentBallIndex == 0)
        {
            // With 4 balls, index 0 becomes 3.
            currentBallIndex = balls.Count - 1;
        }
        else
        {
            currentBallIndex--;
        }

        foreach (Item item in PlayerManager.Instance.player.inventary.items)
        {
            if (item.id == balls[currentBallIndex].id && item.quantity == 0)
            {
                itemDescription.text = item.description;
                itemTitle.text = item.title;
                tick.SetActive(false);
                ballBtn.interactable = false;
                break;
            }
            else if (item.id == balls[currentBallIndex].id)
            {
                itemDescription.text = item.description;
                itemTitle.text = item.title;
                if (item.id == PlayerPrefs.GetInt("ball"))
                {
                    tick.SetActive(true);
                }
                else
                {
                    tick.SetActive(false);
                }
                ballBtn.interactable = true;
                break;
            }
        }

        inventoryBall.material = balls[currentBallIndex].material;

    }

    // Sets current ball
    public void SetBall()
    {
        // Same ownership check as SetShirt.
        foreach(Item item in PlayerManager.Instance.player.inventary.items)
        {
            if (item.id == balls[currentBallIndex].id && item.quantity == 0)
            {
                return;
            }
        }
        // The id is saved before LoadCurrentItems so that call applies this ball.
        PlayerPrefs.SetInt("ball", balls[currentBallIndex].id);
        tick.SetActive(true);
        LoadCurrentItems();

    }

    // Load Next Scenario
    public void LoadNextScenario()
    {
        // Avoid out of range in the next scenario index
        if (currentScenarioIndex + 1 >= scenarios.Count)
        {
            // Wraps to the first scenario after the last one.
            currentScenarioIndex = 0;
        }
        else
        {
            currentScenarioIndex++;

        }

        // Same display rules as the shirt browser, applied to the scenario button.
        foreach (Item item in PlayerManager.Instance.player.inventary.items)
        {
            if (item.id == scenarios[currentScenarioIndex].id && item.quantity == 0)
            {
                itemDescription.text = item.description;
                itemTitle.text = item.title;
                tick.SetActive(false);
                scenarioBtn.interactable = false;
                break;
            }
            else if (item.id == scenarios[currentScenarioIndex].id)
            {
                itemDescription.text = item.description;
                itemTitle.text = item.title;
                if (item.id == PlayerPrefs.GetInt("scenario"))
                {
                    tick.SetActive(true);
                }
                else
                {
                    tick.SetActive(false);
                }
                scenarioBtn.interactable = true;
                break;
            }
        }
        inventoryScenario.material = scenarios[currentScenarioIndex].material;
    }

    // Load Previous Scenario
    public void LoadPreviousScenario()
    {
        // Avoid out of range in the previous scenario index
        if (currentScenarioIndex == 0)
        {
            // Wraps to the last scenario before the first one.
            currentScenarioIndex = scenarios.Count - 1;
        }
        else
        {
            currentScenarioIndex--;

        }

        foreach (Item item in PlayerManager.Instance.player.inventary.items)
        {
            if (item.id == scenarios[currentScenarioIndex].id && item.quantity == 0)
            {
                itemDescription.text = item.description;
                itemTitle.text = item.title;
                tick.SetActive(false);
                scenarioBtn.interactable = false;
                break;
            }
            else if (item.id == scenarios[currentScenarioIndex].id)
            {
                itemDescription.text = item.description;
                itemTitle.text = item.title;
                if(item.id == PlayerPrefs.GetInt("scenario"))
                {
                    tick.SetActive(true);
                }
                else
                {
                    tick.SetActive(false);
                }
                scenarioBtn.interactable = true;
                break;
            }
        }
        inventoryScenario.material = scenarios[currentScenarioIndex].material;

    }

    // Sets current Scenario
    public void SetScenario()
    {
        // Same ownership check as SetShirt.
        foreach (Item item in PlayerManager.Instance.player.inventary.items)
        {
            if (item.id == scenarios[currentScenarioIndex].id && item.quantity == 0)
            {
                return;
            }
        }
        // The id is saved before LoadCurrentItems, which also picks the matching gameplay
        // scenario.
        PlayerPrefs.SetInt("scenario", scenarios[currentScenarioIndex].id);
        tick.SetActive(true);
        LoadCurrentItems();

    }

    /// <summary>
    /// Shows the equipped ball's title and description with the tick on; if no inventory item has
    /// that id, nothing changes.
    /// </summary>
    public void LoadBallInfo()
    {
        foreach (Item item in PlayerManager.Instance.player.inventary.items)
        {
            if(item.id == currentBallID)
            {
                tick.SetActive(true);
                itemDescription.text = item.description;
                itemTitle.text = item.title;
                break;
            }
        }
    }

    /// <summary>
    /// Same as LoadBallInfo, using the equipped scenario id.
    /// </summary>
    public void LoadScenarioInfo()
    {
        foreach (Item item in PlayerManager.Instance.player.inventary.items)
        {
            if (item.id == currentScenarioID)
            {
                tick.SetActive(true);
                itemDescription.text = item.description;
                itemTitle.text = item.title;
                break;
            }
        }
    }

    /// <summary>
    /// Same as LoadBallInfo, using the equipped shirt id.
    /// </summary>
    public void LoadShirtInfo()
    {
        foreach (Item item in PlayerManager.Instance.player.inventary.items)
        {
            if (item.id == currentShirtID)
            {
                tick.SetActive(true);
                itemDescription.text = item.description;
                itemTitle.text = item.title;
                break;
            }
        }
    }
}
