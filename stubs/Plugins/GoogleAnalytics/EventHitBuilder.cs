// Stand-in for EventHitBuilder (Google Analytics v4 plug-in for Unity): an analytics event
// (category, action, label, value) built by chained setters and read by its getters.
public class EventHitBuilder
{
	private string eventCategory = "";
	private string eventAction = "";
	private string eventLabel = "";
	private long eventValue;

	public EventHitBuilder SetEventCategory(string eventCategory)
	{
		this.eventCategory = eventCategory;
		return this;
	}

	public EventHitBuilder SetEventAction(string eventAction)
	{
		this.eventAction = eventAction;
		return this;
	}

	public EventHitBuilder SetEventLabel(string eventLabel)
	{
		this.eventLabel = eventLabel;
		return this;
	}

	public EventHitBuilder SetEventValue(long eventValue)
	{
		this.eventValue = eventValue;
		return this;
	}

	public string GetEventCategory()
	{
		return eventCategory;
	}

	public string GetEventAction()
	{
		return eventAction;
	}

	public string GetEventLabel()
	{
		return eventLabel;
	}
}
