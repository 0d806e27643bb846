namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    /// <summary>
    /// A class representing a country extension.
    /// </summary>
    public abstract class CountryExtension<T> where T : APIObject
    {
		/// <summary>
		/// Gets the entity API URL.
		/// </summary>
		/// <value>The entity API URL.</value>
		public abstract string EntityAPIURL { get; }

		/// <summary>
		/// Gets the post string.
		/// </summary>
		/// <returns>The post string.</returns>
		public abstract string GetPostString();

        /// <summary>
        /// The model
        /// </summary>
		/// <value>The model.</value>
		protected T Model { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:CountryExtension"/> class.
        /// </summary>
        protected CountryExtension()
        {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="CountryExtension{T}"/> class.
		/// </summary>
		/// <param name="entity">Entity.</param>
		protected CountryExtension(T entity)
        {
            // This delegates to Attach, so both ways of creating the object set Model through the
            // same path.
            Attach(entity);
        }

		/// <summary>
		/// Attach the specified entity.
		/// </summary>
		/// <param name="entity">Entity.</param>
		public void Attach(T entity)
        {
            // This replaces any earlier entity, so one instance can be reused for another contact.
            // With the parameterless constructor, Model stays null until this is called.
            Model = entity;
        }
    }
}
