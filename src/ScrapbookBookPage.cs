/*
 * A scrapbook page counts as locked as long as its photo-view dialog's own object is active,
 * whatever the state of its parents.
 */
using UnityEngine;

public class ScrapbookBookPage : CampGuideBookPage
{
    [SerializeField]
    private UIDialog _photoViewDialog;

    #region MonoBehaviour Members
    protected override void OnDestroy()
    {
        base.OnDestroy();
        _photoViewDialog = null;
    }
    #endregion

    #region Public Members
    public override bool IsPageLocked()
    {
        return _photoViewDialog.gameObject.activeSelf;
    }
    #endregion
}
