/*
 * Serializes a string-keyed dictionary to JSON text, recursing into nested dictionaries of the
 * same type.
 */
using System.Text;
using System.Collections.Generic;

public static class JsonUtils
{
	public static string ToJsonString(Dictionary<string, object> parameters)
	{
		StringBuilder sb = new StringBuilder();
		var enumerator = parameters.GetEnumerator();

		sb.Append("{ ");
		// An empty dictionary yields "{  }".
		if (enumerator.MoveNext())
		{
			while (true)
			{
				sb.Append("\"");
				sb.Append(enumerator.Current.Key);
				sb.Append("\": ");

				if (enumerator.Current.Value.GetType () == typeof(Dictionary<string, object>)) {
					sb.Append(JsonUtils.ToJsonString (enumerator.Current.Value as Dictionary<string, object>));
				} else {
					sb.Append("\"");
					sb.Append(enumerator.Current.Value);
					sb.Append("\"");
				}

				// Advancing before appending the separator keeps a comma off the last entry.
				if (enumerator.MoveNext())
				{
					sb.Append(", ");
				}
				else
				{
					break;
				}
			}
		}
		sb.Append(" }");
		return sb.ToString();
	}
}
