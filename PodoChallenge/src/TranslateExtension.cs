/*
 * Provides a XAML markup extension that looks up a localized string by key in the AppResource
 * resources of this assembly, using the culture set on AppResource.
 */
using System;
using System.Resources;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PodoChallenge.Resources;

namespace PodoChallenge
{
    /// <summary>
    /// With Text as the content property, the resource key can be given directly inside the markup
    /// extension without naming Text.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        private const string ResourceId = "PodoChallenge.Resources.AppResource";

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return null;
            }
            // A new ResourceManager is built on each call, from the assembly that holds this
            // class; GetString returns null when the key is absent.
            ResourceManager resourceManager = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);

            return resourceManager.GetString(Text, AppResource.Culture);
        }
    }
}
