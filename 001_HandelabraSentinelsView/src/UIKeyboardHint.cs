/*
 * Sets and refreshes the text of a UILabel on the same object and finds that label lazily.
 */
using UnityEngine;

public class UIKeyboardHint : MonoBehaviour
{
    private UILabel _label;
    /// <summary>
    /// Repeats the lookup on each access while no label has been found.
    /// </summary>
    private UILabel Label
    {
        get
        {
            if (_label == null)
            {
                SearchForLabel();
            }
            
            return _label;
        }
    }
    
    void Start()
    {
        SearchForLabel();
    }
    
    public void SetHintText(string text)
    {
        if (Label != null)
        {
            Label.text = text;
        }
        
        else
        {
            // Warns instead of throwing when no UILabel is present on this object.
            Debug.LogWarning("Could not find label for keyboard hint.");
        }
    }
    
    public void SearchForLabel()
    {
        _label = gameObject.GetComponent<UILabel>();
    }
    
    public void UpdateLabel()
    {
        if (Label != null)
        {
            // Writes back the current text and then refreshes NGUI's text settings without
            // changing the content.
            var txt = Label.text;
            Label.text = txt;
            Label.UpdateNGUIText();
        }
    }
}
