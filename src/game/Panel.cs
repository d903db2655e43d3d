/*
 * Keeps a chain of UI panels linked by Parent references, where the current panel is the active
 * one with no open child. Opening a child marks its parent as covered, makes the parent's buttons
 * non-interactable and the child's interactable, and closing reverses this. A static list of
 * started panels lets CloseCurentPanel close whichever one is current, unless isIgnorEsc is set.
 * Each panel gathers its buttons from ButtonHolder if one is assigned, otherwise from its own
 * children.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class Panel : MonoBehaviour
    {
        public static bool isIgnorEsc = false;
        private bool isChildIsActiv = false;

        public GameObject ButtonHolder;

        [SerializeField]
        private Panel Parent;

        private static List<Panel> AllPanels = new List<Panel>();
        private Button[] selfButtons;

        /// <summary>
        /// Closes the first current panel found in the list; a current panel without a Parent
        /// ignores Close, so nothing closes then.
        /// </summary>
        public static void CloseCurentPanel()
        {
            if (isIgnorEsc) return;

            foreach (Panel panel in AllPanels)
            {
                if (panel.isCurent)
                {
                    panel.Close();
                    break;
                }
            }
        }

        public bool isCurent {
            get
            {
                return gameObject.activeSelf && !isChildIsActiv;
            }
        }

        public Panel GetParent()
        {
            return Parent;
        }

        private void Start()
        {
            bool anyPanelIsNull = false;

            isChildIsActiv = false;

            // A destroyed panel compares as false, so finding one clears the whole list, and only
            // panels started afterwards stay registered.
            foreach (Panel panel in AllPanels)
            {
                if (panel ) continue;

                anyPanelIsNull = true;
                break;
            }

            if (anyPanelIsNull) AllPanels.Clear();

            AllPanels.Add(this);
            if (ButtonHolder)
                selfButtons = ButtonHolder.GetComponentsInChildren<Button>();
            else
                selfButtons = gameObject.GetComponentsInChildren<Button>();

            if (selfButtons == null) selfButtons = new Button[0];
            Debug.Log("Panel " + gameObject.name + "have button count " + selfButtons.Length);
        }

        public void Open()
        {
            // A child opens only over the current panel; a panel with no Parent is the top.
            if (!Parent || !Parent.isCurent) return;

            Parent.isChildIsActiv = true;
            gameObject.SetActive(true);

            Parent.setSelfButtonInteraction(false);
            setSelfButtonInteraction(true);
        }

        public void Close()
        {
            // The top panel, with no Parent, stays open.
            if (!isCurent || !Parent) return;

            Parent.isChildIsActiv = false;

            Parent.Open();
            gameObject.SetActive(false);

            setSelfButtonInteraction(false);
            Parent.setSelfButtonInteraction(true);
        }

        private void setSelfButtonInteraction(bool isOn)
        {
            // Buttons can be needed before Start has run, so Start is called here to gather them
            // first.
            if (selfButtons == null) Start();
            foreach (Button button in selfButtons)
            {
                button.interactable = isOn;
            }
        }
    }
}
