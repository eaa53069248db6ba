using CalvaTra.Server.Core.GraphQL.Mutations.FormTemplates.Inputs;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using HotChocolate;
using HotChocolate.Authorization;
using System;
using System.Threading.Tasks;
using CalvaTra.DataModels.FormTemplates;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.GraphQL.Mutations
{
	public partial class Mutations
	{
		/// <summary>
		/// Adds a new form template to the database.
		/// </summary>
		/// <param name="input">The input.</param>
		/// <param name="factory">The factory.</param>
		/// <returns></returns>
		[AuthorizeAttribute(Policy = "CompanyAdmin")]
		public async Task<FormTemplate> FormTemplateAdd(FormTemplateInput input, [Service] CompanyDbFactory factory)
		{
			// Get instance of company db context
			CompanyDbContext context = factory.CreateDbContext();

			// Initialize form template model with required fields (Add, Id).
			FormTemplate formTemplate = new FormTemplate
			{
				Added = DateTime.Now,
				Id = Guid.NewGuid().ToString()
			};

			// Map input fields onto template.
			MapInputToTemplate(input, formTemplate);

			// Add template to the tracker.
			context.Add(formTemplate);

			// Save changes.
			await context.SaveChangesAsync();

			// return the saved record.
			return formTemplate;
		}

		/// <summary>
		/// Duplicates a template.
		/// </summary>
		/// <param name="templateId">The template identifier.</param>
		/// <param name="name">The name.</param>
		/// <param name="factory">The factory.</param>
		/// <returns></returns>
		[AuthorizeAttribute(Policy = "CompanyAdmin")]
		public async Task<FormTemplate> FormTemplateDuplicate(string templateId, string name, [Service] CompanyDbFactory factory)
		{
			// Get instance of company db context
			CompanyDbContext context = factory.CreateDbContext();

			// Get existing template, but disable tracking, we want a separate record to be added and not an update.
			FormTemplate template = await context.FormTemplates.AsNoTracking().FirstOrDefaultAsync(t => t.Id == templateId);

			// Update key fields.
			template.Id = Guid.NewGuid().ToString();
			// The source row was read without tracking, so these changes only shape the new entity
			// that AddAsync inserts under the fresh Id. Resetting Added gives the copy its own
			// creation time, from the server's local clock.
			template.Added = DateTime.Now;
			// Updated matches Added so the copy starts as freshly saved. Only this duplicate path
			// sets Updated in this class; add and update leave it as it is.
			template.Updated = DateTime.Now;
			// Only the name comes from the caller. Notes, Schema and ValidTables are carried over
			// from the source template unchanged.
			template.Name = name;

			// Add template to the tracker.
			await context.AddAsync(template);

			// Save changes.
			await context.SaveChangesAsync();

			// return the saved record.
			return template;
		}

		/// <summary>
		/// Removes a form template from the database.
		/// </summary>
		/// <param name="id">The identifier.</param>
		/// <param name="factory">The factory.</param>
		/// <returns></returns>
		[AuthorizeAttribute(Policy = "CompanyAdmin")]
		public async Task<Result> FormTemplateRemove(string id, [Service] CompanyDbFactory factory)
		{
			// Get instance of company db context
			CompanyDbContext context = factory.CreateDbContext();

			// Get existing template.
			FormTemplate template = await context.FormTemplates.FirstOrDefaultAsync(t => t.Id == id);

			// Delete the template.
			context.Remove(template);

			// Save changes.
			await context.SaveChangesAsync();

			// success.
			return new Result(success: true);
		}

		/// <summary>
		/// Updates the specified input.
		/// </summary>
		/// <param name="input">The input.</param>
		/// <param name="factory">The factory.</param>
		/// <returns></returns>
		/// <exception cref="System.ArgumentException">A template with id: " + input.Id + " does not exist.</exception>
		[AuthorizeAttribute(Policy = "CompanyAdmin")]
		public async Task<FormTemplate> FormTemplateUpdate(FormTemplateInput input, [Service] CompanyDbFactory factory)
		{
			// Get instance of company db context
			CompanyDbContext context = factory.CreateDbContext();

			// Find existing template model.
			FormTemplate existingTemplate = await context.FormTemplates.FindAsync(input.Id);

			// If we did not find the model we inteded to update.
			if (existingTemplate is null)
			{
				// Throw exception.
				throw new ArgumentException($"A template with id: {input.Id} does not exist.");
			}

			// Map input fields onto current model.
			MapInputToTemplate(input, existingTemplate);

			// Save changes.
			await context.SaveChangesAsync();

			// Return updated record.
			return existingTemplate;
		}

		/// <summary>
		/// Maps input onto template.
		/// </summary>
		/// <param name="input">The input.</param>
		/// <param name="template">The template.</param>
		private static void MapInputToTemplate(FormTemplateInput input, FormTemplate template)
		{
			// Loop through fields in schema.
			foreach (CalvaTra.DataModels.FormTemplates.JsonModels.FieldDefinition field in input.Schema)
			{
				// If some of the field names are null.
				if (string.IsNullOrEmpty(field.Name))
				{
					// Create a unique name.
					field.Name = Guid.NewGuid().ToString();
				}
			}

			// Map input to template,
			template.Name = input.Name;
			// Every field is overwritten without a null check, so a null Notes or Name in the
			// input clears the stored value on update.
			template.Notes = input.Notes;
			// This assignment comes after the loop above, which gives each unnamed field a new
			// GUID name, so no saved field has an empty Name.
			template.Schema = input.Schema;
			template.ValidTables = input.ValidTables;
		}
	}
}
