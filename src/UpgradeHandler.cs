/// <summary>
/// A shop handler whose Buy does nothing. It uses only the inherited Setup, which fills in the name
/// and sprite.
/// </summary>
public class UpgradeHandler : TransactionHandler
{
	#region Inspector properties/serialized fields

	#endregion
	
	#region Public properties
	#endregion
	
	#region Private properties
	#endregion
	
	#region Unity events
	#endregion
	
	#region Private Methods
	#endregion
	
	#region Public Methods

    public override void Buy()
    {
    }

	#endregion
	
	#region Coroutines
	#endregion
}
