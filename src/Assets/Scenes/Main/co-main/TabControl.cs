/*
 * Keeps only the page at tabIndex active. Button i switches to page i, and enabling restores the
 * last tab.
 */
using UnityEngine;

public class TabControl : MonoBehaviour {

    public int tabIndex;

    public tk2dUIItem[] tabButtons;
    public GameObject[] tabPages;

    void Awake()
    {
        for (int i = 0; i < tabButtons.Length; i++)
        {
            // Copied each pass so every handler keeps its own button's number, not the loop's
            // final value.
            int index = i;
            tabButtons[i].OnClick += () => SwitchTab(index);
        }
    }

    void OnEnable()
    {
        SwitchTab(tabIndex);
    }

    public void SwitchTab(int index)
    {
        tabIndex = index;

        for (int i = 0; i < tabPages.Length; i++)
        {
            tabPages[i].SetActive(i == tabIndex);
        }
    }
}
