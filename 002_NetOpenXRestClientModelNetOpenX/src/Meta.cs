/*
 * Declares a model type that has no members of its own.
 */
namespace NetOpenX.Rest.Client.Model.NetOpenX
{
	public class Meta
	{
	}
}
