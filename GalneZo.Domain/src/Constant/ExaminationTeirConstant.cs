/*
 * Supplies the five examination tiers as in-memory records with fixed ids 12 to 16 and rising
 * prices. Static fields name those same ids for lookups elsewhere. The list and the fields are
 * kept apart, so an id changed in one place must be changed in the other.
 */
using GalneZo.Domain.Models.DatabaseModels;

namespace GalneZo.Domain.Constant
{
    public static class ExaminationTeirConstant
    {
        /// <summary>
        /// Builds a new list on every call, so callers may change it freely. The date fields hold
        /// the moment of the call rather than fixed values. Prices rise 0, 2, 5, 15 and 25, all
        /// under CurrencyId 1, with CreatedById and LastUpdatedBy set to 1 on each entry.
        /// </summary>
        public static List<ExaminationTeir> GetListofExaminationTeir()
        {
            return new List<ExaminationTeir>()
            {
                new ExaminationTeir()
                {
                    // Ids are assigned by hand and must match the FreeExam through ProExam fields
                    // below.
                    Id= 12,
                    Name = "Free",
                    Description = "Free Examinations",
                    CurrencyId = 1,
                    Price =0.0m,
                    DateCreated = DateTime.UtcNow,
                    CreatedById = 1,
                    LastUpdatedBy = 1,
                    LastUpdatedOn = DateTime.Now
                },
                new ExaminationTeir()
                {
                    Id= 13,
                    Name = "Pupil",
                    Description = "For Jamb and Waec for students in Nigeria",
                    CurrencyId = 1,
                    Price =2.0m,
                    DateCreated = DateTime.UtcNow,
                    CreatedById = 1,
                    LastUpdatedBy = 1,
                    LastUpdatedOn = DateTime.Now
                },
                new ExaminationTeir()
                {
                    Id= 14,
                    Name = "Standard",
                    Description = "Obj Only Examinations",
                    CurrencyId = 1,
                    Price =5.0m,
                    DateCreated = DateTime.UtcNow,
                    CreatedById = 1,
                    LastUpdatedBy = 1,
                    LastUpdatedOn = DateTime.Now
                },
                new ExaminationTeir()
                {
                    Id= 15,
                    Name = "Advanced",
                    Description = "Contains Everything in Standard, Some AI for Maths",
                    CurrencyId = 1,
                    Price =15.0m,
                    DateCreated = DateTime.UtcNow,
                    CreatedById = 1,
                    LastUpdatedBy = 1,
                    LastUpdatedOn = DateTime.Now
                },
                new ExaminationTeir()
                {
                    Id= 16,
                    Name = "Pro",
                    Description = "Contains Everything in Advanced and more AI for grammer, language and Discuss",
                    CurrencyId = 1,
                    Price =25.0m,
                    DateCreated = DateTime.UtcNow,
                    CreatedById = 1,
                    LastUpdatedBy = 1,
                    LastUpdatedOn = DateTime.Now
                }
            };
        }

        /// <summary>
        /// These mirror the Id values in the list above. FreeExam is 12, and each later tier adds
        /// one, up to ProExam at 16.
        /// </summary>
        public static int FreeExam = 12;
        public static int PupilExam = 13;
        public static int StandardExam = 14;
        public static int AdvancedExam = 15;
        public static int ProExam = 16;
    }
}
