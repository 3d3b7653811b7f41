/*
 * Once the hero prop has come alive and an alive name is set, that name is reported in place of
 * the base interactable name.
 */
using UnityEngine;

[RequireComponent(typeof(HeroPropGrowsFaceOnInteractableClick))]
public class HeroPropInteractableName : InteractableName {

    [SerializeField]
    private string _aliveName;
    private HeroPropGrowsFaceOnInteractableClick _heroProp;

    private void Awake () {
        _heroProp = GetComponent<HeroPropGrowsFaceOnInteractableClick>();
    }

    public override string Name {
        get {
            if (_heroProp && _heroProp.IsAlive && !string.IsNullOrEmpty (_aliveName))
                return _aliveName;
            return base.Name;
        }
    }
}
