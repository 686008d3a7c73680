using System;
using ALTENOR.Data.Business;

namespace ALTENOR.Services
{
   /// <summary>
   /// Builds a design directory node factory that generates the design load file of a job building from its id.
   /// </summary>
   public static class ClientDesLoadNodeFactory
   {
      /// <param name="generateForBuilding">Generates a .des load file for a building id.</param>
      /// <returns>A factory that returns the generated node, or null when generating it fails.</returns>
      public static Func<JobBuilding, FileNode> Create( Func<Guid, FileNode> generateForBuilding )
      {
         if( generateForBuilding == null )
            throw new ArgumentNullException( "generateForBuilding" );

         return delegate( JobBuilding jobBuilding )
         {
            try
            {
               // The generator is called with the building's id, not with the building object.
               return generateForBuilding( jobBuilding.Id );
            }
            catch( SessionExpiredException )
            {
               // Session expiry is rethrown so the caller can handle it. Any other failure yields
               // null, which means no node.
               throw;
            }
            catch( Exception )
            {
               return null;
            }
         };
      }
   }
}
