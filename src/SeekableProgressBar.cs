/*
 * A Slider that sets seeking while it is pressed and, on release, clears the flag and reports the
 * slider value once through onSeek.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SeekableProgressBar : Slider
{
    public bool seeking;
    public SliderEvent onSeek;
    
    public override void OnPointerDown(PointerEventData e)
    {
        base.OnPointerDown(e);
        seeking = true;
    }
    
    public override void OnPointerUp(PointerEventData e)
    {
        base.OnPointerUp(e);
        seeking = false;
        if (onSeek != null) onSeek.Invoke(value);
    }
}
