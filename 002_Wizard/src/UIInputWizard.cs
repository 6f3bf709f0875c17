using System.Collections.Generic;

public class UIInputWizard : UIInput {

    public List<EventDelegate> onSelect = new List<EventDelegate>();
    public List<EventDelegate> onDeselect = new List<EventDelegate>();

    protected override void Update()
    {
        base.Update();

    }

	protected override void OnSelectEvent()
	{
		base.OnSelectEvent();
		// Runs the onSelect callbacks after the base focus handling, each time the field is
		// selected.
		EventDelegate.Execute(onSelect);
	}

	protected override void OnDeselectEvent()
	{
        base.OnDeselectEvent();
		// The callbacks read the field from UIInput.current, as the submit callbacks do.
		current = this;
		EventDelegate.Execute(onDeselect);
		current = null;
	}
}
