/*
 * Describes one integration: its id, display texts, icon path, config type and implementing type,
 * and whether it is the default or requires setup. All values are fixed at construction. ParseId
 * splits a combined id into a namespace and configuration id.
 */
using System;
using CalvaTra.Server.Features;

namespace CalvaTra.Server.Integrations
{
	public class IntegrationDescriptor : IIntegrationDescriptor
	{
		public IntegrationDescriptor(string id, string name, string description, string image, Type configurationType, Type implementationType, bool isDefault = false, bool requiresConfiguration = false)
		{
			Id = id;
			Name = name;
			Description = description;
			// The constructor's image argument is what the Icon property exposes.
			Icon = image;
			Type = implementationType;
			ConfigurationType = configurationType;
			IsDefault = isDefault;
			RequiresConfiguration = requiresConfiguration;
		}

		public string Id { get; }
		public string Name{ get; }
		public string Description{ get; }
		public string Icon { get; }
		public Type ConfigurationType { get; }
		public Type Type { get; }
		
		public bool IsDefault { get; }

		public bool RequiresConfiguration { get; }

		public static IdParts ParseId(string id)
		{
			// Only the first '/' splits: "google/a/b" gives Namespace "google" and ConfigurationId
			// "a/b". The id must contain a '/', because parts[1] is read unconditionally.
			var parts = id.Split('/',2);
			return new IdParts(parts[0], parts[1]);
		}
		
		public class IdParts
		{
			public IdParts(string nspace, string configurationId)
			{
				Namespace = nspace;
				ConfigurationId = configurationId;
			}

			public string Namespace { get; }
			public string ConfigurationId { get; }
		}
	}
}
