using System;
using ALTENOR.Data;
using ALTENOR.Data.Business;

namespace ALTENOR.Services
{
   /// <summary>
   /// Keeps sibling buildings' site loads in step with the building being edited.
   /// </summary>
   public static class SiteLoadSyncService
   {
      // Guards against re-entrant copies while a sync is writing sibling values.
      [ThreadStatic]
      private static bool syncing;

      /// <summary>
      /// Copies the source building's ground snow load to every other building in the job.
      /// </summary>
      /// <param name="job">The job whose buildings are synchronized</param>
      /// <param name="source">The building the value was just edited on</param>
      /// <returns>True when at least one sibling building was changed</returns>
      public static bool SyncGroundSnow(Job job, Building source)
      {
         // A nested call made while siblings are being written returns at once with false, so one
         // edit never fans out twice.
         if (syncing || job == null || source == null)
         {
            return false;
         }

         bool changed = false;

         // The flag is per thread and is cleared in the finally block, so an exception thrown by a
         // setter cannot leave later syncs blocked.
         syncing = true;
         try
         {
            foreach (JobBuilding jobBuilding in job.Buildings)
            {
               Building sibling = jobBuilding.Building;

               // The source is skipped by reference, and buildings without a Building object are
               // passed over rather than failing.
               if (sibling == null || ReferenceEquals(sibling, source))
               {
                  continue;
               }

               if (sibling.GroundSnowLoad != source.GroundSnowLoad)
               {
                  sibling.GroundSnowLoad = source.GroundSnowLoad;
                  changed = true;
               }

               // The estimate flag travels with the load, so a sibling never shows the copied
               // value under a different provenance.
               if (sibling.SnowLoadIsCaseStudyEstimate != source.SnowLoadIsCaseStudyEstimate)
               {
                  sibling.SnowLoadIsCaseStudyEstimate = source.SnowLoadIsCaseStudyEstimate;
                  changed = true;
               }
            }
         }
         finally
         {
            syncing = false;
         }

         return changed;
      }
   }
}
