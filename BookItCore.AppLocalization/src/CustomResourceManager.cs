/*
 * Looks up localized strings by key, checking the CustomLabels resources first and falling back to
 * the Labels or Messages resources. Each resource manager is created on first use through its
 * property and then reused. Both lookups read one shared static culture, so setting Culture
 * changes the language of every later lookup.
 */
using System.Reflection;
using System.Resources;
using System.Globalization;

namespace BookItCore.AppLocalization
{
    /// <summary>
    /// Adds nothing to ResourceManager; it only passes the base name and assembly to the base
    /// constructor.
    /// </summary>
    public class CustomResourceManager : ResourceManager
    {
        public CustomResourceManager(string baseName, Assembly assembly):base(baseName,assembly)
        {
            
        }
    }
	public class CustomResource
	{
		private static CustomResourceManager customResourceManager;
		/// <summary>
		/// When null, GetString uses the current thread's UI culture.
		/// </summary>
		private static CultureInfo resourceCulture;
		private static ResourceManager labelResourceManager;
		private static ResourceManager messageResourceManager;

		public static CustomResourceManager CustomResourceManager
		{
			get
			{
				if (customResourceManager == null)
				{
					// The resources are read from the assembly that contains CustomResource.
					customResourceManager = new CustomResourceManager("BookItCore.AppLocalization.CustomLabels", typeof(CustomResource).GetTypeInfo().Assembly);
				}
				return customResourceManager;
			}
		}
        public static ResourceManager LabelResourceManager
        {
			get
			{
				if (labelResourceManager == null)
				{
					labelResourceManager = new ResourceManager("BookItCore.AppLocalization.Labels", typeof(Labels).GetTypeInfo().Assembly);
                } 
				return labelResourceManager;
			}
        }
        public static ResourceManager MessageResourceManager
        {
            get
            {
                if (messageResourceManager == null)
                {
                    messageResourceManager = new ResourceManager("BookItCore.AppLocalization.Messages", typeof(Messages).GetTypeInfo().Assembly);
                }
                return messageResourceManager;
            }
        }

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

        /// <summary>
        /// Because CustomLabels is checked first, its entry overrides the same key in Labels. For
        /// example, a key found only in Labels gets null from the first lookup and then its Labels
        /// value. If neither has the key, the result is null.
        /// </summary>
        public static string TryStringForLabel(string pKey)
        {
            var stringValue = CustomResourceManager.GetString(pKey, resourceCulture);
            if (stringValue == null)
            {
                stringValue = LabelResourceManager.GetString(pKey, resourceCulture);
            }
            return stringValue;
        }
       
        /// <summary>
        /// Uses the same override order as the label lookup, but falls back to Messages.
        /// </summary>
        public static string TryStringForMessage(string pKey)
        {
            var stringValue = CustomResourceManager.GetString(pKey, resourceCulture);
            if (stringValue == null)
            {
                stringValue = MessageResourceManager.GetString(pKey, resourceCulture);
            }
            return stringValue;
        }
    }
}
