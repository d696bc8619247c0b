/*
 * Runs the garage customisation screen. UI callbacks pick a part category, an item or a colour,
 * and each choice is equipped on CarPartManager straight away as a preview. The same choice is
 * mirrored in private selection fields that drive the highlighting. A saved loadout (bumperFront,
 * rim, bodyColor and the rest) is captured from the bought parts of the current car by
 * PreviewsBoughtStats; Revert re-equips that loadout and UpdateUI copies it back into the
 * selection fields. Confirm either opens the buy panel for an unbought part or closes the menus
 * and captures the loadout again, while cancel, back and quitting revert to it. The field carPart,
 * set by OnMenuSelected, decides which array, selection field and CarPartManager part every other
 * handler works on.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using CodeStage.AntiCheat.ObscuredTypes;


namespace Mirage
{
    public class GarageManager : MonoBehaviour
    {

        /// <summary>
        /// Category whose menu is open. It stays NONE until a menu button is pressed, and every
        /// handler below switches on it, so it must be set before items or colours are picked.
        /// </summary>
        EnumSelectedCarPart carPart = EnumSelectedCarPart.NONE;

        /// <summary>
        /// Panels chosen by OnMenuSelected: entry i is shown only when (int)carPart - 1 equals i,
        /// so the order must follow EnumSelectedCarPart. Null entries are skipped.
        /// </summary>
        [SerializeField]
        private GameObject[] menuSelection;
        /// <summary>
        /// Entries 0 and 1 are shown for the bumper categories and entries 2 to 4 for the decal
        /// categories. ShowAndHideSubSelection indexes them without checks, so at least five
        /// entries are needed.
        /// </summary>
        [SerializeField]
        private GameObject[] SubSelection;
        [SerializeField]
        private tk2dUIItem[] menus;
        [SerializeField]
        private tk2dUIItem[] bumpers;
        /// <summary>
        /// Indexed directly by (int)EnumCarColor in UpdateMenuUI, so the order must match the enum
        /// values.
        /// </summary>
        [SerializeField]
        private tk2dUIItem[] colors;
        /// <summary>
        /// Also indexed by (int)EnumCarColor, for the decal colour, so it needs the same order as
        /// colors.
        /// </summary>
        [SerializeField]
        private tk2dUIItem[] decalColors;
        /// <summary>
        /// Item buttons whose GameObject names are parsed as integer part IDs. The button for ID n
        /// must sit at index n - 1, because UpdateMenuUI looks it up that way; the same holds for
        /// the other part arrays.
        /// </summary>
        [SerializeField]
        private tk2dUIItem[] rims;
        [SerializeField]
        private tk2dUIItem[] sideSkirts;
        [SerializeField]
        private tk2dUIItem[] decals;
        [SerializeField]
        private tk2dUIItem[] sideDecals;
        [SerializeField]
        private tk2dUIItem[] spoilers;
        [SerializeField]
        private tk2dUIItem[] backBumpers;
        /// <summary>
        /// Front and back bumper sub-tabs. Entry 0 is highlighted when the general bumper menu
        /// opens.
        /// </summary>
        [SerializeField]
        private tk2dUIItem[] bumperMenu;
        /// <summary>
        /// Decal sub-tabs. Entry 0 is highlighted when the general decal menu opens.
        /// </summary>
        [SerializeField]
        private tk2dUIItem[] decalMenu;

        /// <summary>
        /// Working selection IDs for the open menus, 1-based, where 0 means nothing equipped. They
        /// change on every click, and UpdateUI resets them from the saved loadout.
        /// </summary>
        private ObscuredInt bumperSelected = 1;
        /// <summary>
        /// Saved loadout. PreviewsBoughtStats fills these fields, and Revert equips them again.
        /// </summary>
        public ObscuredInt bumperFront;
        public ObscuredInt bumperBack;
        public ObscuredInt sidesSkirt;
        public ObscuredInt rim;
        public ObscuredInt frontDecal;
        public ObscuredInt sideDecal;
        public ObscuredInt Spoiler;

        /// <summary>
        /// Working body colour. The initial value is replaced in Start and again by UpdateUI.
        /// </summary>
        private EnumCarColor carColor = EnumCarColor.YELLOW;
        /// <summary>
        /// Saved body and decal colours, stored as int casts of EnumCarColor so that UpdateUI can
        /// cast them back.
        /// </summary>
        public ObscuredInt bodyColor;
        public ObscuredInt decalPrintColor;
        /// <summary>
        /// RGB parts of the saved body and decal colours, as returned by
        /// CarPartManager.GetColorFromCarColor in PreviewsBoughtStats.
        /// </summary>
        public ObscuredFloat colorR;
        public ObscuredFloat colorG;
        public ObscuredFloat colorB;
        public ObscuredFloat decalColorR;
        public ObscuredFloat decalColorG;
        public ObscuredFloat decalColorB;
        /// <summary>
        /// Working decal colour. OnColorSelected stores a pick here while the open category is a
        /// decal one.
        /// </summary>
        private EnumCarColor decalcolor = EnumCarColor.YELLOW;
        private ObscuredInt rimsSelected = 1;
        private ObscuredInt sideSkirtsSelected = 0;
        private ObscuredInt decalsSelected = 0;
        private ObscuredInt sideDecalsSelected = 0;
        private ObscuredInt spoilersSelected = 1;
        private ObscuredInt backBumpersSelected = 1;
        [SerializeField]
        private AudioClip openPanelClip;
        [SerializeField]
        private AudioClip buyClip;
        [SerializeField]
        private AudioClip notEnoughFundsClip;

        [SerializeField]
        private GameObject buyPanel;
        [SerializeField]
        private tk2dTextMesh buyPanelText;
        [SerializeField]
        private PriceTag buyPanelPriceTag;
        private EnumSelectedCarPart partBeingBought;
        private int partBeingBoughtID = -1;

        /// <summary>
        /// Optional turntable. Every use is null-checked, and the rotator is set to face the part
        /// being edited.
        /// </summary>
        [SerializeField]
        private AutoRotate rotater;

        /// <summary>
        /// Gets the current car's stats on each UpdateCarModel call.
        /// </summary>
        [SerializeField]
        private CarPartStat statViewer;

        /// <summary>
        /// Maps menu button names to the category the handlers act on. Both "bumper" and
        /// "frontBumper" give BUMPER, and both "decals" and "sideDecal" give SIDEDECAL, so the
        /// general tabs edit front bumpers and side decals. A name missing here makes the indexer
        /// throw KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, EnumSelectedCarPart> MenuToCarPart = new Dictionary<string, EnumSelectedCarPart>
        {
            {"bumper", EnumSelectedCarPart.BUMPER},
            {"paint", EnumSelectedCarPart.PAINT},
            {"rims", EnumSelectedCarPart.RIMS},
            {"sideskirts", EnumSelectedCarPart.SIDESKIRTS},
            {"decals", EnumSelectedCarPart.SIDEDECAL},
            {"spoilers", EnumSelectedCarPart.SPOILERS},
            {"frontBumper", EnumSelectedCarPart.BUMPER},
            {"backBumper", EnumSelectedCarPart.BACKBUMPER},
            {"sideDecal", EnumSelectedCarPart.SIDEDECAL},
            {"frontDecal", EnumSelectedCarPart.FRONTDECAL}
        };
        /// <summary>
        /// Same keys, but keeps DECALS and FRONTBUMPER separate. OnMenuSelected uses it only for
        /// UpdateMenuUI, so a general tab and its sub-tab can be highlighted in different button
        /// rows.
        /// </summary>
        public static Dictionary<string, EnumSelectedCarPart> MenuToActualCarPart = new Dictionary<string, EnumSelectedCarPart>
        {
            {"bumper", EnumSelectedCarPart.BUMPER},
            {"paint", EnumSelectedCarPart.PAINT},
            {"rims", EnumSelectedCarPart.RIMS},
            {"sideskirts", EnumSelectedCarPart.SIDESKIRTS},
            {"decals", EnumSelectedCarPart.DECALS},
            {"spoilers", EnumSelectedCarPart.SPOILERS},
            {"frontBumper", EnumSelectedCarPart.FRONTBUMPER},
            {"backBumper", EnumSelectedCarPart.BACKBUMPER},
            {"sideDecal", EnumSelectedCarPart.SIDEDECAL},
            {"frontDecal", EnumSelectedCarPart.FRONTDECAL}
        };

        /// <summary>
        /// Side of the car the rotator turns to for each category. PAINT and NONE are absent, and
        /// UpdateMenuUI falls back to AutoRotate.State.NONE for them.
        /// </summary>
        public static Dictionary<EnumSelectedCarPart, AutoRotate.State> CarPartToRotateState = new Dictionary<EnumSelectedCarPart,AutoRotate.State>
        {
            { EnumSelectedCarPart.BUMPER, AutoRotate.State.FRONT },
			{ EnumSelectedCarPart.FRONTBUMPER, AutoRotate.State.FRONT },
			{ EnumSelectedCarPart.FRONTDECAL, AutoRotate.State.FRONT },
			{ EnumSelectedCarPart.SPOILERS, AutoRotate.State.BACK },
			{ EnumSelectedCarPart.BACKBUMPER, AutoRotate.State.BACK },
			{ EnumSelectedCarPart.RIMS, AutoRotate.State.RIGHT },
			{ EnumSelectedCarPart.DECALS, AutoRotate.State.RIGHT },
			{ EnumSelectedCarPart.SIDESKIRTS, AutoRotate.State.RIGHT },
			{ EnumSelectedCarPart.SIDEDECAL, AutoRotate.State.RIGHT }
        };
        // Use this for initialization
        void Start()
        {
            // Resets the working state, then gives missing core parts the default ID 1 before
            // PreviewsStat captures the loadout. Changing this order would capture empty part IDs.
            carPart = EnumSelectedCarPart.NONE;
            carColor = EnumCarColor.GREEN;
            decalcolor = EnumCarColor.BLACK;
            DefaultValue();

            PreviewsStat();

            print("GetTransactions");
            print("GetEquipment");

        }

        private void UpdateCarModel()
        {
            // Pushes the car's current stats to the stat viewer, then asks every Customizer in the
            // scene to repaint, so each change is seen at once.
            statViewer.currentCar = CarPartManager.instance.GetCurrentCarStats();
            Customizer[] customizers = FindObjectsOfType<Customizer>();
            for (int i = 0; i < customizers.Length; i++)
            {
                customizers[i].UpdateCarColor();
            }
        }

        /// <summary>
        /// Sets the chosen item to the given scale and every other item back to 1. If selected is
        /// not in list, every item is reset.
        /// </summary>
        private void ScaleSelectedItemFromArray(tk2dUIItem selected, tk2dUIItem[] list, float scale)
        {
            for (int i = 0; i < list.Length; i++)
            {
                if (selected.Equals(list[i]))
                {
                    list[i].transform.localScale = new Vector3(scale, scale, 1);
                }
                else
                {
                    list[i].transform.localScale = new Vector3(1, 1, 1);
                }
            }
        }
        /// <summary>
        /// Makes the text of the chosen item the given colour and the text of every other item
        /// white. Text is found in children, and items without a tk2dTextMesh are skipped.
        /// </summary>
        private void RecolorTextSelectedItemFromArray(tk2dUIItem selected, tk2dUIItem[] list, Color color)
        {
            for (int i = 0; i < list.Length; i++)
            {
                tk2dTextMesh text = list[i].GetComponentInChildren<tk2dTextMesh>();
                if (text)
                {
                    if (selected.Equals(list[i]))
                    {

                        text.color = color;
                    }
                    else
                    {
                        text.color = Color.white;
                    }
                }
            }
        }
        /// <summary>
        /// Like the text version, but colours a tk2dSprite on the item itself rather than in its
        /// children. Items without a sprite are left as they are.
        /// </summary>
        private void RecolorSpriteSelectedItemFromArray(tk2dUIItem selected, tk2dUIItem[] list, Color color)
        {
            for (int i = 0; i < list.Length; i++)
            {
                tk2dSprite sprite = list[i].GetComponent<tk2dSprite>();
                if (sprite)
                {
                    if (selected.Equals(list[i]))
                    {
                        sprite.color = color;
                    }
                    else
                    {
                        sprite.color = Color.white;
                    }
                }
            }
        }
        /// <summary>
        /// Sets one uniform scale on every item, with z kept at 1.
        /// </summary>
        private void ScaleIconsFromArray(tk2dUIItem[] list, float scale)
        {
            for (int i = 0; i < list.Length; i++)
            {
                list[i].transform.localScale = new Vector3(scale, scale, 1);

            }
        }
        /// <summary>
        /// Gives every item's child text the same colour. It is used to clear menu highlights.
        /// </summary>
        private void RecolorTextFromArray(tk2dUIItem[] list, Color color)
        {
            for (int i = 0; i < list.Length; i++)
            {
                tk2dTextMesh text = list[i].GetComponentInChildren<tk2dTextMesh>();
                if (text)
                {
                    text.color = color;
                }
            }
        }
        /// <summary>
        /// Gives every item's sprite the same colour. With white it clears all item highlights.
        /// </summary>
        private void RecolorSpriteFromArray(tk2dUIItem[] list, Color color)
        {
            for (int i = 0; i < list.Length; i++)
            {
                tk2dSprite sprite = list[i].GetComponent<tk2dSprite>();
                if (sprite)
                {
                    sprite.color = color;
                }
            }
        }
        /// <summary>
        /// Maps the button's lowercase GameObject name to a colour. With an unknown name carColor
        /// stays as it was, but SetPartColor is still called with that colour.
        /// </summary>
        private void OnColorSelected(tk2dUIItem objectSelected)
        {
            EnumCarColor previousCarColor = carColor;
            switch (objectSelected.gameObject.name)
            {
                case "white":
                    {
                        carColor = EnumCarColor.WHITE;
                    }
                    break;
                case "yellow":
                    {
                        carColor = EnumCarColor.YELLOW;
                    }
                    break;
                case "blue":
                    {
                        carColor = EnumCarColor.BLUE;
                    }
                    break;
                case "green":
                    {
                        carColor = EnumCarColor.GREEN;
                    }
                    break;
                case "red":
                    {
                        carColor = EnumCarColor.RED;
                    }
                    break;
                case "gray":
                    {
                        carColor = EnumCarColor.GRAY;
                    }
                    break;
                case "ash":
                    {
                        carColor = EnumCarColor.ASH;
                    }
                    break;
                case "black":
                    {
                        carColor = EnumCarColor.BLACK;
                    }
                    break;
                default:
                    break;
            }
            // Sends the colour for the open category to CarPartManager before the local fields are
            // sorted out below.
            CarPartManager.instance.SetPartColor(carPart, (int)carColor);

            // Categories other than paint and the decals change no highlight here, though the
            // colour was still sent above.
            switch (carPart)
            {
                case EnumSelectedCarPart.PAINT:
                    ScaleSelectedItemFromArray(objectSelected, colors, 1.5f);
                    break;
                case EnumSelectedCarPart.DECALS:
                case EnumSelectedCarPart.SIDEDECAL:
                case EnumSelectedCarPart.FRONTDECAL:
                    // A decal colour is kept as the decal colour, and the body colour stays.
                    decalcolor = carColor;
                    // Put the body colour back, since the switch above wrote into carColor
                    // whatever the category was.
                    carColor = previousCarColor;
                    ScaleSelectedItemFromArray(objectSelected, decalColors, 1.5f);
                    break;
            }
            UpdateCarModel();
        }

        /// <summary>
        /// Opens a category. For example, the "rims" button sets carPart to RIMS, shows only the
        /// menuSelection panel at index (int)RIMS - 1 and hides the sub-tab rows that don't apply.
        /// </summary>
        private void OnMenuSelected(tk2dUIItem menuButton)
        {
            carPart = MenuToCarPart[menuButton.gameObject.name];
            ShowAndHideSubSelection();

            for (int i = 0; i < menuSelection.Length; i++)
            {
                if (i == (int)carPart - 1)
                {
                    if (menuSelection[i] != null)
                        menuSelection[i].SetActive(true);
                }
                else
                {
                    if (menuSelection[i] != null)
                        menuSelection[i].SetActive(false);
                }
            }
            // Highlighting uses the finer mapping, so a general tab and a sub-tab light up
            // different button rows.
            UpdateMenuUI(menuButton, MenuToActualCarPart[menuButton.gameObject.name]);

            BGMPlayer.instance.UpdateMuting();
        }

        /// <summary>
        /// Refreshes the screen for a part in three steps: the tab text highlight, the rotator
        /// facing, then the highlight on the equipped item from the working selection IDs.
        /// </summary>
        private void UpdateMenuUI(tk2dUIItem menuButton, EnumSelectedCarPart p_part)
        {
            switch (p_part)
            {
                case EnumSelectedCarPart.BUMPER:
                case EnumSelectedCarPart.PAINT:
                case EnumSelectedCarPart.RIMS:
                case EnumSelectedCarPart.SIDESKIRTS:
                case EnumSelectedCarPart.DECALS:
                case EnumSelectedCarPart.SPOILERS:
                    RecolorTextSelectedItemFromArray(menuButton, menus, Color.yellow);
                    break;
                case EnumSelectedCarPart.FRONTBUMPER:
                case EnumSelectedCarPart.BACKBUMPER:
                    RecolorTextSelectedItemFromArray(menuButton, bumperMenu, Color.yellow);
                    break;
                case EnumSelectedCarPart.SIDEDECAL:
                case EnumSelectedCarPart.FRONTDECAL:
                    RecolorTextSelectedItemFromArray(menuButton, decalMenu, Color.yellow);
                    break;
            }
            // A general tab also marks the first entry of its sub-tab row.
            switch (p_part)
            {
                case EnumSelectedCarPart.BUMPER:
                    RecolorTextSelectedItemFromArray(bumperMenu[0], bumperMenu, Color.yellow);
                    break;
                case EnumSelectedCarPart.DECALS:
                    RecolorTextSelectedItemFromArray(decalMenu[0], decalMenu, Color.yellow);
                    break;
            }

            AutoRotate.State state = AutoRotate.State.NONE;
            if (CarPartToRotateState.ContainsKey(p_part))
            {
                state = CarPartToRotateState[p_part];
            }
            if (rotater)
                rotater.state = state;
            Debug.Log("Update Highlighted Car Part: " + p_part.ToString());
            // Tint used for the equipped item's sprite.
            Color def = new Color(0.5f, 1.0f, 0.0f);

            switch (p_part)
            {
                case EnumSelectedCarPart.BUMPER:
                    {
                        // With ID 0 the bumper sprites keep their current colours. The decal and
                        // spoiler cases below turn theirs white instead.
                        if (bumperSelected > 0)
                            RecolorSpriteSelectedItemFromArray(bumpers[bumperSelected - 1], bumpers, def);
                    }
                    break;
                case EnumSelectedCarPart.PAINT:
                    {
                        // The paint swatch is found by the enum value of the working body colour,
                        // then enlarged.
                        ScaleSelectedItemFromArray(colors[(int)carColor], colors, 1.5f);
                    }
                    break;
                case EnumSelectedCarPart.RIMS:
                    {
                        if (rimsSelected > 0)
                            RecolorSpriteSelectedItemFromArray(rims[rimsSelected - 1], rims, def);
                    }
                    break;
                case EnumSelectedCarPart.SIDESKIRTS:
                    {
                        if (sideSkirtsSelected > 0)
                            RecolorSpriteSelectedItemFromArray(sideSkirts[sideSkirtsSelected - 1], sideSkirts, def);
                    }
                    break;
                // The general decal tab shows both the front and side decal choices plus the decal
                // colour.
                case EnumSelectedCarPart.DECALS:
                    {
                        if (decalsSelected > 0)
                            RecolorSpriteSelectedItemFromArray(decals[decalsSelected - 1], decals, def);
                        else
                            RecolorSpriteFromArray(decals, Color.white);

                        if (sideDecalsSelected > 0)
                            RecolorSpriteSelectedItemFromArray(sideDecals[sideDecalsSelected - 1], sideDecals, def);
                        else
                            RecolorSpriteFromArray(sideDecals, Color.white);

                        ScaleSelectedItemFromArray(decalColors[(int)decalcolor], decalColors, 1.5f);
                    }
                    break;
                case EnumSelectedCarPart.FRONTDECAL:
                    {
                        if (decalsSelected > 0)
                            RecolorSpriteSelectedItemFromArray(decals[decalsSelected - 1], decals, def);
                        else
                            RecolorSpriteFromArray(decals, Color.white);

                        ScaleSelectedItemFromArray(decalColors[(int)decalcolor], decalColors, 1.5f);
                    }
                    break;
                case EnumSelectedCarPart.SIDEDECAL:
                    {
                        if (sideDecalsSelected > 0)
                            RecolorSpriteSelectedItemFromArray(sideDecals[sideDecalsSelected - 1], sideDecals, def);
                        else
                            RecolorSpriteFromArray(sideDecals, Color.white);

                        ScaleSelectedItemFromArray(decalColors[(int)decalcolor], decalColors, 1.5f);
                    }
                    break;
                case EnumSelectedCarPart.SPOILERS:
                    {
                        if (spoilersSelected > 0)
                            RecolorSpriteSelectedItemFromArray(spoilers[spoilersSelected - 1], spoilers, def);
                        else
                            RecolorSpriteFromArray(spoilers, Color.white);
                    }
                    break;
                case EnumSelectedCarPart.BACKBUMPER:
                    {
                        if (backBumpersSelected > 0)
                            RecolorSpriteSelectedItemFromArray(backBumpers[backBumpersSelected - 1], backBumpers, def);
                    }
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Equips the clicked item for the open category. For example, with sideDecalsSelected = 3
        /// on the side decal tab, clicking "3" turns the ID into 0, so the decal is removed and
        /// every sprite goes white, while clicking "5" equips 5 and tints that button.
        /// </summary>
        private void OnItemSelected(tk2dUIItem itemSelected)
        {

            Color def = new Color(0.5f, 1.0f, 0.0f);

            ObscuredInt currentSelected = 0;
            ObscuredInt itemSelectedId = 0;

            // Only decals and side skirts take part in click-again-to-remove. For the other parts
            // currentSelected is 0, so clicking the equipped item equips it again.
            switch (carPart)
            {
                case EnumSelectedCarPart.DECALS:
                case EnumSelectedCarPart.FRONTDECAL:
                    currentSelected = decalsSelected;
                    break;
                case EnumSelectedCarPart.SIDEDECAL:
                    currentSelected = sideDecalsSelected;
                    break;
                case EnumSelectedCarPart.SIDESKIRTS:
                    Debug.Log("SideSkirtSelected : " + sideSkirtsSelected);
                    currentSelected = sideSkirtsSelected;
                    break;
                default:
                    currentSelected = 0;
                    break;
            }

            // PAINT and NONE are left out, so for them nothing is equipped and itemSelectedId
            // stays 0.
            switch (carPart)
            {
                case EnumSelectedCarPart.BUMPER:
                case EnumSelectedCarPart.RIMS:
                case EnumSelectedCarPart.SIDESKIRTS:
                case EnumSelectedCarPart.DECALS:
                case EnumSelectedCarPart.SPOILERS:
                case EnumSelectedCarPart.FRONTBUMPER:
                case EnumSelectedCarPart.BACKBUMPER:
                case EnumSelectedCarPart.SIDEDECAL:
                case EnumSelectedCarPart.FRONTDECAL:

                    Debug.Log("ItemSelected name: " + itemSelected.gameObject.name);
                    int temp = 0;
                    // A name that is not a number leaves the ID at 0, which equips "nothing".
                    if (Int32.TryParse(itemSelected.gameObject.name, out temp))
                        itemSelectedId = temp;

                    Debug.Log("BEGIN : CurrentSelected ID: " + currentSelected + " ItemSelected ID: " + itemSelectedId + " temp: " + temp);

                    // A second click on the equipped item removes it, by equipping ID 0.
                    if (currentSelected == itemSelectedId)
                        itemSelectedId = 0;

                    Debug.Log("END : CurrentSelected ID: " + currentSelected + " ItemSelected ID: " + itemSelectedId + " temp: " + temp);
                    CarPartManager.instance.EquipPart(carPart, itemSelectedId);
                    break;
            }

            Debug.Log("CurrentSelected ID: " + currentSelected + " ItemSelected ID: " + itemSelectedId + " > 0");



            // An empty default means PAINT and NONE recolour nothing below.
            tk2dUIItem[] arrayOfItem = new tk2dUIItem[0];

            switch (carPart)
            {
                case EnumSelectedCarPart.BUMPER:
                    bumperSelected = itemSelectedId;
                    arrayOfItem = bumpers;
                    break;
                case EnumSelectedCarPart.RIMS:
                    rimsSelected = itemSelectedId;
                    arrayOfItem = rims;
                    break;
                case EnumSelectedCarPart.SIDESKIRTS:
                    sideSkirtsSelected = itemSelectedId;
                    arrayOfItem = sideSkirts;
                    break;
                case EnumSelectedCarPart.DECALS:
                case EnumSelectedCarPart.FRONTDECAL:
                    decalsSelected = itemSelectedId;
                    arrayOfItem = decals;
                    break;
                case EnumSelectedCarPart.SIDEDECAL:
                    sideDecalsSelected = itemSelectedId;
                    arrayOfItem = sideDecals;
                    break;
                case EnumSelectedCarPart.SPOILERS:
                    spoilersSelected = itemSelectedId;
                    arrayOfItem = spoilers;
                    break;
                case EnumSelectedCarPart.BACKBUMPER:
                    backBumpersSelected = itemSelectedId;
                    arrayOfItem = backBumpers;
                    break;
            }

            Debug.Log("BEGIN COLOR: CurrentSelected ID: " + currentSelected + " ItemSelected ID: " + itemSelectedId + " > 0");
            // Tints only the clicked button when something is equipped, and whitens the whole row
            // when the part was removed.
            if (itemSelectedId > 0)
                RecolorSpriteSelectedItemFromArray(itemSelected, arrayOfItem, def);
            else
                RecolorSpriteFromArray(arrayOfItem, Color.white);
            Debug.Log("END COLOR: CurrentSelected ID: " + currentSelected + " ItemSelected ID: " + itemSelectedId + " > 0");
            UpdateCarModel();
            Debug.Log("Selected " + carPart + int.Parse(itemSelected.gameObject.name));
        }

        /// <summary>
        /// Leaves the category. It hides every panel, clears the tab highlights and calls Revert,
        /// which re-equips the saved loadout and throws away any unconfirmed previews. carPart
        /// keeps its value.
        /// </summary>
        private void OnCancelClicked()
        {
            switch (carPart)
            {
                case EnumSelectedCarPart.NONE:
                    break;
                case EnumSelectedCarPart.BUMPER:
                    break;
                case EnumSelectedCarPart.PAINT:
                    break;
                case EnumSelectedCarPart.RIMS:
                    break;
                case EnumSelectedCarPart.SIDESKIRTS:
                    break;
                case EnumSelectedCarPart.DECALS:
                    break;
                case EnumSelectedCarPart.SPOILERS:
                    break;
                default:
                    break;
            }

            for (int i = 0; i < menuSelection.Length; i++)
            {
                if (menuSelection[i] != null)
                    menuSelection[i].SetActive(false);
            }
            for (int i = 0; i < SubSelection.Length; i++)
            {
                if (SubSelection[i] != null)
                    SubSelection[i].SetActive(false);
            }

            RecolorTextFromArray(menus, Color.white);
            Revert();
            MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, "Reverted to last loadout.", true);
            Debug.Log("Clicked Cancel in submenu: " + carPart);
            UpdateCarModel();
        }

        /// <summary>
        /// Saves or starts a purchase. The ID stays -1 for PAINT, DECALS and NONE, so these skip
        /// the ownership check and go straight to the save path.
        /// </summary>
        private void OnConfirmClicked()
        {
            switch (carPart)
            {
                case EnumSelectedCarPart.NONE:
                    break;
                case EnumSelectedCarPart.BUMPER:
                    break;
                case EnumSelectedCarPart.PAINT:
                    break;
                case EnumSelectedCarPart.RIMS:
                    break;
                case EnumSelectedCarPart.SIDESKIRTS:
                    break;
                case EnumSelectedCarPart.DECALS:
                    break;
                case EnumSelectedCarPart.SPOILERS:
                    break;
                default:
                    break;
            }

            ObscuredInt partSelected = -1;
            switch (carPart)
            {
                case EnumSelectedCarPart.BUMPER:
                    partSelected = bumperSelected;
                    break;
                case EnumSelectedCarPart.BACKBUMPER:
                    partSelected = backBumpersSelected;
                    break;
                case EnumSelectedCarPart.SIDESKIRTS:
                    partSelected = sideSkirtsSelected;
                    break;
                case EnumSelectedCarPart.RIMS:
                    partSelected = rimsSelected;
                    break;
                case EnumSelectedCarPart.FRONTDECAL:
                    partSelected = decalsSelected;
                    break;
                case EnumSelectedCarPart.SIDEDECAL:
                    partSelected = sideDecalsSelected;
                    break;
                case EnumSelectedCarPart.SPOILERS:
                    partSelected = spoilersSelected;
                    break;
            }

            // Only a real part (ID > 0) that is not owned opens the buy flow. Removing a part (ID
            // 0) always saves.
            if ((int)partSelected > 0 && !CarPartManager.BoughtPart(carPart, partSelected))
            {
                ShowBuyPanel(carPart, partSelected);
            }
            else
            {

                for (int i = 0; i < menuSelection.Length; i++)
                {
                    if (menuSelection[i] != null)
                        menuSelection[i].SetActive(false);
                }
                for (int i = 0; i < SubSelection.Length; i++)
                {
                    if (SubSelection[i] != null)
                        SubSelection[i].SetActive(false);
                }
                RecolorTextFromArray(menus, Color.white);
                MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, "Changes saved.", true);
                // Captures the now-equipped bought parts as the new loadout, then reverts to it.
                PreviewsStat();
            }
            Debug.Log("Clicked Confirm in submenu: " + carPart);
            UpdateCarModel();
        }

        //Show and Hide sub selection
        private void ShowAndHideSubSelection()
        {
            // Bumper rows (0 and 1) and decal rows (2 to 4) are switched separately, so opening
            // any other category hides both groups.
            switch (carPart)
            {
                case EnumSelectedCarPart.BUMPER:
                    SubSelection[0].gameObject.SetActive(true);
                    SubSelection[1].gameObject.SetActive(true);
                    break;
                case EnumSelectedCarPart.BACKBUMPER:
                    SubSelection[0].gameObject.SetActive(true);
                    SubSelection[1].gameObject.SetActive(true);
                    break;
                case EnumSelectedCarPart.FRONTBUMPER:
                    SubSelection[0].gameObject.SetActive(true);
                    SubSelection[1].gameObject.SetActive(true);
                    break;
                default:
                    SubSelection[0].gameObject.SetActive(false);
                    SubSelection[1].gameObject.SetActive(false);
                    break;
            }
            switch (carPart)
            {
                case EnumSelectedCarPart.DECALS:
                    SubSelection[2].gameObject.SetActive(true);
                    SubSelection[3].gameObject.SetActive(true);
                    SubSelection[4].gameObject.SetActive(true);
                    break;
                case EnumSelectedCarPart.SIDEDECAL:
                    SubSelection[2].gameObject.SetActive(true);
                    SubSelection[3].gameObject.SetActive(true);
                    SubSelection[4].gameObject.SetActive(true);
                    break;
                case EnumSelectedCarPart.FRONTDECAL:
                    SubSelection[2].gameObject.SetActive(true);
                    SubSelection[3].gameObject.SetActive(true);
                    SubSelection[4].gameObject.SetActive(true);
                    break;
                default:
                    SubSelection[2].gameObject.SetActive(false);
                    SubSelection[3].gameObject.SetActive(false);
                    SubSelection[4].gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Order matters: capture the loadout from the equipped parts first, then Revert re-equips
        /// it, replacing unbought previews with the last saved IDs, and UpdateUI syncs the
        /// selection fields.
        /// </summary>
        private void PreviewsStat()
        {
            PreviewsBoughtStats();
            Revert();
            UpdateUI();
        }

        /// <summary>
        /// Re-equips every saved part ID and syncs the selection fields, then resets the rotator
        /// and posts the equipment through NetManager. Colours are not re-applied here.
        /// </summary>
        private void Revert()
        {
            CarPartManager.instance.EquipPart(EnumSelectedCarPart.FRONTBUMPER, bumperFront);
            CarPartManager.instance.EquipPart(EnumSelectedCarPart.BACKBUMPER, bumperBack);
            CarPartManager.instance.EquipPart(EnumSelectedCarPart.FRONTDECAL, frontDecal);
            CarPartManager.instance.EquipPart(EnumSelectedCarPart.SIDEDECAL, sideDecal);
            CarPartManager.instance.EquipPart(EnumSelectedCarPart.SPOILERS, Spoiler);
            CarPartManager.instance.EquipPart(EnumSelectedCarPart.RIMS, rim);
            CarPartManager.instance.EquipPart(EnumSelectedCarPart.SIDESKIRTS, sidesSkirt);

            UpdateUI();
            if (rotater)
                rotater.state = AutoRotate.State.NONE;

            NetManager.instance.PostEquipment();
        }

        /// <summary>
        /// Opens the purchase dialog only when the part exists and its price is at most the coin
        /// count. For example, with a price of 500 and 500 coins the panel opens, and with 499
        /// coins only the not-enough-funds sound plays.
        /// </summary>
        private void ShowBuyPanel(EnumSelectedCarPart partType, int partID)
        {
            CarPart partSelected = CarPartManager.instance.GetCarPart(partType, partID);
            if (partSelected != null && (int)partSelected.price <= GameSettingsManager.instance.GetCoinCount())
            {
                buyPanel.SetActive(true);
                BGMPlayer.instance.UpdateMuting();
                buyPanelText.text = "Buy " + partSelected.name + " for";
                // The price tag is given the part type and ID to show.
                buyPanelPriceTag.carPart = partType;
                buyPanelPriceTag.id = partID;
                BGMPlayer.instance.PlayOneShotSFX(openPanelClip);
            }
            else
            { // need to inform use we can't afford it
                BGMPlayer.instance.UpdateMuting();
                BGMPlayer.instance.PlayOneShotSFX(notEnoughFundsClip);
            }
        }

        private void HideBuyPanel()
        {
            buyPanel.SetActive(false);
        }

        private void OnBuyCancelled()
        {
            MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, "Transaction cancelled.", true);
            HideBuyPanel();
        }

        /// <summary>
        /// Buys the working selection for the open category. BUMPER and FRONTBUMPER are both bought
        /// as BUMPER. PreviewsStat then captures the loadout again, so the new part is kept if
        /// CarPartManager now reports it as bought.
        /// </summary>
        private void OnBuyPressed()
        {
            switch (carPart)
            {
                case EnumSelectedCarPart.BUMPER:
                case EnumSelectedCarPart.FRONTBUMPER:
                    CarPartManager.instance.BuyPart(EnumSelectedCarPart.BUMPER, bumperSelected);
                    break;
                case EnumSelectedCarPart.BACKBUMPER:
                    CarPartManager.instance.BuyPart(EnumSelectedCarPart.BACKBUMPER, backBumpersSelected);
                    break;
                case EnumSelectedCarPart.SIDESKIRTS:
                    CarPartManager.instance.BuyPart(EnumSelectedCarPart.SIDESKIRTS, sideSkirtsSelected);
                    break;
                case EnumSelectedCarPart.RIMS:
                    CarPartManager.instance.BuyPart(EnumSelectedCarPart.RIMS, rimsSelected);
                    break;
                case EnumSelectedCarPart.FRONTDECAL:
                    CarPartManager.instance.BuyPart(EnumSelectedCarPart.FRONTDECAL, decalsSelected);
                    break;
                case EnumSelectedCarPart.SIDEDECAL:
                    CarPartManager.instance.BuyPart(EnumSelectedCarPart.SIDEDECAL, sideDecalsSelected);
                    break;
                case EnumSelectedCarPart.SPOILERS:
                    CarPartManager.instance.BuyPart(EnumSelectedCarPart.SPOILERS, spoilersSelected);
                    break;
            }
            BGMPlayer.instance.PlayOneShotSFX(buyClip);

            PreviewsStat();
            MenuManager.instance.messagePanel.ShowPanel(EnumMessagePanelType.CONFIRM, "Purchased part equipped.", true);
            HideBuyPanel();
        }

        /// <summary>
        /// Copies a part into the saved loadout only when that equipped part is bought. An unbought
        /// preview leaves the old saved ID, which Revert then restores. The front bumper is checked
        /// under the BUMPER category.
        /// </summary>
        private void PreviewsBoughtStats()
        {
            CarStats stats = CarPartManager.instance.GetCurrentCarStats();
            if (CarPartManager.BoughtPart(EnumSelectedCarPart.BUMPER, stats.frontBumper.id))
            {
                bumperFront = stats.frontBumper.id;
            }
            if (CarPartManager.BoughtPart(EnumSelectedCarPart.BACKBUMPER, stats.backBumper.id))
            {
                bumperBack = stats.backBumper.id;
            }
            if (CarPartManager.BoughtPart(EnumSelectedCarPart.SIDESKIRTS, stats.sideSkirt.id))
            {
                sidesSkirt = stats.sideSkirt.id;
            }
            if (CarPartManager.BoughtPart(EnumSelectedCarPart.RIMS, stats.rims.id))
            {
                rim = stats.rims.id;
            }
            if (CarPartManager.BoughtPart(EnumSelectedCarPart.FRONTDECAL, stats.frontDecal.id))
            {
                frontDecal = stats.frontDecal.id;
            }
            if (CarPartManager.BoughtPart(EnumSelectedCarPart.SIDEDECAL, stats.sideDecal.id))
            {
                sideDecal = stats.sideDecal.id;
            }
            if (CarPartManager.BoughtPart(EnumSelectedCarPart.SPOILERS, stats.spoiler.id))
            {
                Spoiler = stats.spoiler.id;
            }

            // Colours are captured without any ownership check.
            bodyColor = (int)stats.carColor;
            Color col = CarPartManager.GetColorFromCarColor(stats.carColor);
            colorR = col.r;
            colorG = col.g;
            colorB = col.b;
            decalPrintColor = (int)stats.decalColor;
            Color decalCol = CarPartManager.GetColorFromCarColor(stats.decalColor);
            decalColorR = decalCol.r;
            decalColorG = decalCol.g;
            decalColorB = decalCol.b;
        }

        /// <summary>
        /// Copies the saved loadout into the working selection fields and casts the stored colour
        /// ints back to EnumCarColor, so menus open on the saved choices.
        /// </summary>
        private void UpdateUI()
        {
            carColor = (EnumCarColor)(int)bodyColor;
            bumperSelected = bumperFront;
            backBumpersSelected = bumperBack;
            sideSkirtsSelected = sidesSkirt;
            rimsSelected = rim;
            decalsSelected = frontDecal;
            sideDecalsSelected = sideDecal;
            spoilersSelected = Spoiler;
            decalcolor = (EnumCarColor)(int)decalPrintColor;
        }

        /// <summary>
        /// Makes sure unconfirmed previews are replaced by the saved loadout, and posted, when the
        /// application closes.
        /// </summary>
        private void OnApplicationQuit()
        {
            Revert();
        }

        /// <summary>
        /// Equips ID 1 for the front and back bumpers, spoiler and rims when their ID is 0 or less.
        /// Side skirts and decals may stay empty. All checks read the stats fetched once at the
        /// start.
        /// </summary>
        private void DefaultValue()
        {
            CarStats stats = CarPartManager.instance.GetCurrentCarStats();
            if (stats.frontBumper.id <= 0)
                CarPartManager.instance.EquipPart(EnumSelectedCarPart.FRONTBUMPER, 1);
            if (stats.backBumper.id <= 0)
                CarPartManager.instance.EquipPart(EnumSelectedCarPart.BACKBUMPER, 1);
            if (stats.spoiler.id <= 0)
                CarPartManager.instance.EquipPart(EnumSelectedCarPart.SPOILERS, 1);
            if (stats.rims.id <= 0)
                CarPartManager.instance.EquipPart(EnumSelectedCarPart.RIMS, 1);

            CarPartManager.TryInitializeCarColor();
        }

        [SerializeField]
        AudioClip backButtonClip;
        /// <summary>
        /// Leaves for the main menu and posts equipment and coin totals. Revert runs last, and it
        /// posts the equipment again after restoring the saved loadout.
        /// </summary>
        private void OnBackButton()
        {
            MenuManager.instance.ChangeScene(EnumCurrentScene.MAINMENU);
            BGMPlayer.instance.PlayOneShot(backButtonClip);
            NetManager.instance.PostEquipment();
            NetManager.instance.PostTotalCoins();
            Revert();
        }
    }
}
