/*
 * Carries one messenger action, fixed when the object is built, together with optional tooth,
 * zone, schema and care data for whoever receives the message.
 */
namespace SchemaDentaireVectoriel.ViewModel
{
	using Model;
	using SchemaDentaireZoneSelector;
	using System.Collections.Generic;

	public class SchemaDMessageArgs
	{
		public SchemaDMessengerAction Action { get; } = SchemaDMessengerAction.Undefined;

		public object SenderIdentifier { get; set; }

		public object ActionValue { get; set; }

		public SelectionMode? SelectionMode { get; set; }

		public NomSchema Schema { get; set; } = NomSchema.Indefini;

		public byte? DisplayMode { get; set; }

		public List<int> DentsNumeros { get; set; }

		public List<int> DentsNumeros_2 { get; set; }

		public bool FullZoneSelection { get; set; }

		public string ZonesSelectionString { get; set; } = string.Empty;

		List<SDZoneSelector.Zone> _ZonesSelection = new List<SDZoneSelector.Zone>();
		public List<SDZoneSelector.Zone> ZonesSelection
		{
			get
			{
				return _ZonesSelection;
			}
			set
			{
				_ZonesSelection = value;
				// Each zone's selection string plus a semicolon is appended to
				// ZonesSelectionString rather than replacing it, so setting the list twice keeps
				// the earlier text.
				foreach (SDZoneSelector.Zone vZone in _ZonesSelection)
				{
					ZonesSelectionString += (SDZoneSelector.GetZoneSelectionString(vZone) + ";");
				}
			}
		}

		public List<DentActe> SoinsPatient { get; set; } = new List<DentActe>();

		public SchemaDMessageArgs(SchemaDMessengerAction action)
		{
			Action = action;
		}
	}
}
