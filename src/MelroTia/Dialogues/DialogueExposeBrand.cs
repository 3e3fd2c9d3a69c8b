/*
 * Looks up a brand record by the ID on the brand_id input, or the field's own value if nothing is
 * connected, and exposes its localized name and tier on output ports. A missing record yields
 * null. Input ports and unmatched output ports get the port object back.
 */
using DB;
using UnityEngine;
using UnityEngine.UI;
using XNode;


namespace MelroTia.Dialogues
{	
	[CreateNodeMenu("Dialogues/Operators/ExposeBrandParams")]
	public class DialogueExposeBrand : DialogueOperator
	{
		public BrandID brand_id;

		public string brandName;

		public int tier;		
		
		public override object GetValue(NodePort port)
		{			
			if (port != null && port.IsOutput)
			{
				BrandID brand_idValue = GetInputValue<BrandID>(nameof(brand_id), brand_id);	
				DB.Brand brandData = ManagerSingleton<DataManager>.get.db.Brand.GetByID(brand_idValue);
				if (brandData == null)
				{
					return null;
				}

				if (port.fieldName == nameof(brandName))
				{
					return LocaleManager.getLiteral(brandData.brand_name);
				}
				else if (port.fieldName == nameof(tier))
				{
					return brandData.tier;
				}
			}
			
			return port;
		}
	}
}
