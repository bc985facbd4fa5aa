/*
 * Drives a store window for two paid extensions, each shown through a PaidProductUI with buy and
 * description buttons, an enable toggle, and price and currency labels. Start hooks the buy
 * buttons to InAppPurchaseComponent, the description buttons to panel toggling and the enable
 * toggles to the use handlers, then fills the UI. OnEnable refills it whenever the window
 * reappears. initUI writes prices, makes the toggle of each bought product interactive, and only
 * then turns on the toggles the player had enabled. Toggle changes are stored through
 * ExtensionsHelper.use, and the version display is then refreshed.
 */
using Call911.General;
using UnityEngine;

public class ExtensionsWindow : MonoBehaviour
{
    public PaidProductUI firstResponseDLC;
    public PaidProductUI specialResourcesDLC;
    public VersionDisplay versionDisplay;

	// Use this for initialization
    void Start()
    {
        //buttons
        if (this.firstResponseDLC.buyButton)
        {
            // Hooked only when a buy button is assigned; every control below gets the same guard,
            // so a product entry may leave any of them empty.
            this.firstResponseDLC.buyButton.onClick.AddListener(InAppPurchaseComponent.instance.BuyFirstResponseDLC);
        }

        if (this.specialResourcesDLC.buyButton)
        {
            this.specialResourcesDLC.buyButton.onClick.AddListener(InAppPurchaseComponent.instance.BuySpecialResourcesDLC);
        }

        if (this.firstResponseDLC.showDescriptionButton)
        {
            this.firstResponseDLC.showDescriptionButton.onClick.AddListener(firstResponseDLC_SwitchPanel);
        }

        if (this.specialResourcesDLC.showDescriptionButton)
        {
            this.specialResourcesDLC.showDescriptionButton.onClick.AddListener(specialResourcesDLC_SwitchPanel);
        }

        if (this.firstResponseDLC.activeToggle)
        {
            this.firstResponseDLC.activeToggle.onValueChanged.AddListener(useFirstResponseDLC);
        }

        if (this.specialResourcesDLC.activeToggle)
        {
            this.specialResourcesDLC.activeToggle.onValueChanged.AddListener(useSpecialResourcesDLC);
        }

        this.initUI();
    }

    void OnEnable()
    {
        // OnEnable runs before Start on first activation, so the first showing is filled twice;
        // later reopenings are filled only here.
        this.initUI();
    }

    void useFirstResponseDLC(bool arg0)
    {
        // The toggle's value is stored only for a bought product; otherwise the extension is saved
        // as disabled, whatever the toggle shows.
        if (InAppPurchaseComponent.instance.IsPurchased(InAppPurchaseComponent.instance.firstResponseDLC.id))
        {
            ExtensionsHelper.use(ExtensionsHelper.EXTENSION_TYPE.FIRST_RESPONSE_DLC, arg0);
        }
        else
        {
            ExtensionsHelper.use(ExtensionsHelper.EXTENSION_TYPE.FIRST_RESPONSE_DLC, false);
        }

        // Refreshes the version display after the stored flag changes.
        this.versionDisplay.setVersionInfo();
    }

    void useSpecialResourcesDLC(bool arg0)
    {
        if (InAppPurchaseComponent.instance.IsPurchased(InAppPurchaseComponent.instance.specialResourcesDLC.id))
        {
            ExtensionsHelper.use(ExtensionsHelper.EXTENSION_TYPE.SPECIAL_RESOURCES_DLC, arg0);
        }
        else
        {
            ExtensionsHelper.use(ExtensionsHelper.EXTENSION_TYPE.SPECIAL_RESOURCES_DLC, false);
        }

        this.versionDisplay.setVersionInfo();
    }

    void initUI()
    {
        // The order matters: activeProduct only switches on a toggle that setPurchasedProductsUI
        // has already made interactable.
        this.setProductsPriceInfoUI();
        this.setPurchasedProductsUI();
        this.setActiveProductsUI();
        
    }

    void setPurchasedProductsUI()
    {
        if (InAppPurchaseComponent.instance.IsPurchased(InAppPurchaseComponent.instance.firstResponseDLC.id))
        {
            this.unlockProduct(ExtensionsHelper.EXTENSION_TYPE.FIRST_RESPONSE_DLC);
        }

        if (InAppPurchaseComponent.instance.IsPurchased(InAppPurchaseComponent.instance.specialResourcesDLC.id))
        {
            this.unlockProduct(ExtensionsHelper.EXTENSION_TYPE.SPECIAL_RESOURCES_DLC);
        }
    }

    void setActiveProductsUI()
    {
        // Needs both a purchase and a saved enabled flag. Toggles are only ever switched on here,
        // never off, so a product that fails the test keeps its toggle's current state.
        if (InAppPurchaseComponent.instance.IsPurchased(InAppPurchaseComponent.instance.firstResponseDLC.id) && 
            Singleton<PreferencesEdit>.instance.isFirstResponseDLC == true)
        {
            this.activeProduct(ExtensionsHelper.EXTENSION_TYPE.FIRST_RESPONSE_DLC);
        }
        
        if (InAppPurchaseComponent.instance.IsPurchased(InAppPurchaseComponent.instance.specialResourcesDLC.id)
            && Singleton<PreferencesEdit>.instance.isSpecialResourcesDLC == true)
        {
            this.activeProduct(ExtensionsHelper.EXTENSION_TYPE.SPECIAL_RESOURCES_DLC);
        }
    }

    void setProductsPriceInfoUI()
    {
        // The price is shown through its ToString, and the currency goes in a separate label.
        this.firstResponseDLC.priceValueText.text = 
            InAppPurchaseComponent.instance.GetPrice(InAppPurchaseComponent.instance.firstResponseDLC.id).ToString();
        this.firstResponseDLC.currencyText.text = 
            InAppPurchaseComponent.instance.GetCurrency(InAppPurchaseComponent.instance.firstResponseDLC.id);

        this.specialResourcesDLC.priceValueText.text =
            InAppPurchaseComponent.instance.GetPrice(InAppPurchaseComponent.instance.specialResourcesDLC.id).ToString();
        this.specialResourcesDLC.currencyText.text = 
            InAppPurchaseComponent.instance.GetCurrency(InAppPurchaseComponent.instance.specialResourcesDLC.id);
    }

    public void unlockProduct(ExtensionsHelper.EXTENSION_TYPE productType)
    {
        switch (productType)
        {
            case ExtensionsHelper.EXTENSION_TYPE.FIRST_RESPONSE_DLC:
            {
                // Only makes the toggle usable; turning it on is left to activeProduct.
                this.firstResponseDLC.activeToggle.interactable = true;
                break;
            }

            case ExtensionsHelper.EXTENSION_TYPE.SPECIAL_RESOURCES_DLC:
            {
                this.specialResourcesDLC.activeToggle.interactable = true;
                break;
            }
        }   
    }

    public void activeProduct(ExtensionsHelper.EXTENSION_TYPE productType)
    {
        switch (productType)
        {
            case ExtensionsHelper.EXTENSION_TYPE.FIRST_RESPONSE_DLC:
            {
                // Setting isOn to a new value fires onValueChanged, which reaches
                // useFirstResponseDLC and stores the flag again.
                if (this.firstResponseDLC.activeToggle.interactable == true)
                {
                    this.firstResponseDLC.activeToggle.isOn = true;
                }
                break;
            }

            case ExtensionsHelper.EXTENSION_TYPE.SPECIAL_RESOURCES_DLC:
            {
                if (this.specialResourcesDLC.activeToggle.interactable == true)
                {
                    this.specialResourcesDLC.activeToggle.isOn = true;
                }
                break;
            }
        }     
    }

    void firstResponseDLC_SwitchPanel()
    {
        // Each click flips the description panel between shown and hidden.
        if (this.firstResponseDLC.descriptionPanel.activeSelf == true)
        {
            this.firstResponseDLC.descriptionPanel.SetActive(false);
        }
        else
        {
            this.firstResponseDLC.descriptionPanel.SetActive(true);
        }
    }

    void specialResourcesDLC_SwitchPanel()
    {
        if (this.specialResourcesDLC.descriptionPanel.activeSelf == true)
        {
            this.specialResourcesDLC.descriptionPanel.SetActive(false);
        }
        else
        {
            this.specialResourcesDLC.descriptionPanel.SetActive(true);
        }
    }
}
