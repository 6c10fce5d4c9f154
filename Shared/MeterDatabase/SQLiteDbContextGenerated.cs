/*
 * Maps a SQLite meter database to Entity Framework Core entities. The DbSet properties expose its
 * tables, and OnModelCreating declares each table's key, its non-null columns, named foreign-key
 * indexes and the relationships between rows. When the caller supplies no provider, OnConfiguring
 * opens a fixed relative SQLite file. EF builds the model from OnModelCreating once per context
 * type and caches it for later instances. Most rows hang off a few central entities (MeterObject,
 * MeterType and its group, the connection stack, the type enumerations), and many of these have
 * description rows that carry a language column.
 */
using Microsoft.EntityFrameworkCore;
using Shared.MeterDatabase.Entities;

namespace Shared.MeterDatabase
{
    /// <summary>
    /// DbContext instances are not thread-safe, so each thread of work needs its own instance of
    /// this context.
    /// </summary>
    public class SQLiteDbContextGenerated : DbContext
    {
        /// <summary>
        /// With no options, choosing a provider falls to OnConfiguring, so an instance built this
        /// way opens the relative database path set there.
        /// </summary>
        public SQLiteDbContextGenerated()
        {
        }

        /// <summary>
        /// When these options already name a provider, OnConfiguring sees IsConfigured as true and
        /// leaves them alone. This lets a host point the context at a different database.
        /// </summary>
        public SQLiteDbContextGenerated(DbContextOptions<SQLiteDbContextGenerated> options)
            : base(options)
        {
        }

        /// <summary>
        /// EF names each table after its DbSet property, so this one maps to a table called
        /// ConnectionLayer. No ToTable call overrides that here, so renaming a property changes the
        /// table it queries. The properties are virtual, so a derived class can replace them.
        /// </summary>
        public virtual DbSet<ConnectionLayer> ConnectionLayer { get; set; }
        public virtual DbSet<ConnectionProperty> ConnectionProperty { get; set; }
        public virtual DbSet<ConnectionStack> ConnectionStack { get; set; }
        public virtual DbSet<DatabaseVersion> DatabaseVersion { get; set; }
        public virtual DbSet<ErrorCode> ErrorCode { get; set; }
        public virtual DbSet<ErrorCodeDescription> ErrorCodeDescription { get; set; }
        public virtual DbSet<MeterAction> MeterAction { get; set; }
        public virtual DbSet<MeterActionType> MeterActionType { get; set; }
        public virtual DbSet<MeterFunction> MeterFunction { get; set; }
        public virtual DbSet<MeterFunctionDescription> MeterFunctionDescription { get; set; }
        public virtual DbSet<MeterFunctionImage> MeterFunctionImage { get; set; }
        public virtual DbSet<MeterObject> MeterObject { get; set; }
        public virtual DbSet<MeterObject_has_MeterTypeVersion> MeterObject_has_MeterTypeVersion { get; set; }
        public virtual DbSet<MeterObjectCategory> MeterObjectCategory { get; set; }
        public virtual DbSet<MeterObjectCategoryDescription> MeterObjectCategoryDescription { get; set; }
        public virtual DbSet<MeterObjectDescription> MeterObjectDescription { get; set; }
        public virtual DbSet<MeterObjectInterval> MeterObjectInterval { get; set; }
        public virtual DbSet<MeterObjectPassword> MeterObjectPassword { get; set; }
        public virtual DbSet<MeterObjectPasswordDescription> MeterObjectPasswordDescription { get; set; }
        public virtual DbSet<MeterObjectUnusualFormat> MeterObjectUnusualFormat { get; set; }
        public virtual DbSet<MeterType> MeterType { get; set; }
        public virtual DbSet<MeterType_has_MeterObject> MeterType_has_MeterObject { get; set; }
        public virtual DbSet<MeterTypeDescription> MeterTypeDescription { get; set; }
        public virtual DbSet<MeterTypeGroup> MeterTypeGroup { get; set; }
        public virtual DbSet<MeterTypeGroupDescription> MeterTypeGroupDescription { get; set; }
        public virtual DbSet<MeterTypeVersion> MeterTypeVersion { get; set; }
        public virtual DbSet<Modbus> Modbus { get; set; }
        public virtual DbSet<TypeEnumeration> TypeEnumeration { get; set; }
        public virtual DbSet<TypeEnumerationValue> TypeEnumerationValue { get; set; }
        public virtual DbSet<TypeEnumerationValueDescription> TypeEnumerationValueDescription { get; set; }
        public virtual DbSet<UniprogMeterObject> UniprogMeterObject { get; set; }
        public virtual DbSet<User> User { get; set; }
        public virtual DbSet<UserXMeterTypeGroup> UserXMeterTypeGroup { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // IsConfigured is true when the constructor's options already chose a provider; this
            // check keeps that choice from being replaced by the fixed file below.
            if (!optionsBuilder.IsConfigured)
            {
                // The path is relative, so SQLite resolves it against the process working
                // directory, not the assembly folder. From C:\app\bin\Debug it opens
                // C:\app\Database\Fenrinor-Meter-Database.sqlite. Starting from another directory
                // points at a different file.
                optionsBuilder.UseSqlite("Datasource=.\\..\\..\\Database\\Fenrinor-Meter-Database.sqlite");
            }
        }

        /// <summary>
        /// EF calls this once per context type and caches the result, so these rules apply to every
        /// instance in the process. Keys not named Id or &lt;Type&gt;Id are not found by
        /// convention, which is why every block except User's begins with HasKey.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // This starts a three-level chain: a ConnectionStack owns ConnectionLayer rows through
            // csId, and each layer owns ConnectionProperty rows through clId.
            modelBuilder.Entity<ConnectionLayer>(entity =>
            {
                entity.HasKey(e => e.clId);

                // While clId holds its type's default value, EF leaves it out of the INSERT and
                // reads back the key the database assigns, so two new layers saved together get
                // distinct keys. A non-default value set by the caller is inserted as given. The
                // same holds for every ValueGeneratedOnAdd key below.
                entity.Property(e => e.clId).ValueGeneratedOnAdd();

                // IsRequired makes the column non-nullable in the model. EF does not check it
                // before saving, so a null clType reaches SQLite and is refused only by the
                // table's own NOT NULL constraint, which surfaces as a DbUpdateException from
                // SaveChanges.
                entity.Property(e => e.clType).IsRequired();

                // With ClientSetNull, deleting a ConnectionStack makes EF set csId to null on the
                // layers it is tracking and save them as updates. Layers that were not loaded keep
                // their csId, and the database's own foreign key rule decides their fate. If csId
                // cannot hold null, severing the link makes SaveChanges throw instead.
                entity.HasOne(d => d.cs)
                    .WithMany(p => p.ConnectionLayer)
                    .HasForeignKey(d => d.csId)
                    .OnDelete(DeleteBehavior.ClientSetNull);
            });

            modelBuilder.Entity<ConnectionProperty>(entity =>
            {
                entity.HasKey(e => e.cpId);

                entity.Property(e => e.cpId).ValueGeneratedOnAdd();

                entity.Property(e => e.cpKey).IsRequired();

                // The same rule applies one level down: deleting a layer nulls clId only on the
                // ConnectionProperty rows EF is tracking.
                entity.HasOne(d => d.cl)
                    .WithMany(p => p.ConnectionProperty)
                    .HasForeignKey(d => d.clId)
                    .OnDelete(DeleteBehavior.ClientSetNull);
            });

            // This is the top of the connection chain; it has no foreign key of its own.
            modelBuilder.Entity<ConnectionStack>(entity =>
            {
                entity.HasKey(e => e.csId);

                entity.Property(e => e.csId).ValueGeneratedOnAdd();

                entity.Property(e => e.csName).IsRequired();
            });

            modelBuilder.Entity<DatabaseVersion>(entity =>
            {
                entity.HasKey(e => e.dvId);

                entity.Property(e => e.dvId).ValueGeneratedOnAdd();

                entity.Property(e => e.dvContentVersion).IsRequired();

                entity.Property(e => e.dvStructureVersion)
                    .IsRequired()
                    .HasDefaultValueSql("'0.0.1.0'");
            });

            // ErrorCode holds no foreign key; ErrorCodeDescription rows attach to it through ecId.
            modelBuilder.Entity<ErrorCode>(entity =>
            {
                entity.HasKey(e => e.ecId);

                entity.Property(e => e.ecId).ValueGeneratedOnAdd();

                entity.Property(e => e.ecCaption).IsRequired();

                entity.Property(e => e.ecDescription).IsRequired();

                entity.Property(e => e.ecErrorId).IsRequired();
            });

            modelBuilder.Entity<ErrorCodeDescription>(entity =>
            {
                entity.HasKey(e => e.ecdId);

                // EF indexes every foreign key by convention anyway, so these HasIndex calls only
                // fix the index name, following IXFK_<dependent>_<principal>. The name matters
                // when EF creates or compares schema, not when it queries.
                entity.HasIndex(e => e.ecId)
                    .HasName("IXFK_ErrorCodeDescription_ErrorCode");

                entity.Property(e => e.ecdId).ValueGeneratedOnAdd();

                entity.Property(e => e.ecdCaption).IsRequired();

                entity.Property(e => e.ecdDescription).IsRequired();

                // Nothing in the model makes ecId and ecdLanguage unique together, so one error
                // code can hold two descriptions in the same language. The same is true of every
                // language column below.
                entity.Property(e => e.ecdLanguage).IsRequired();

                // With no OnDelete here, EF's convention decides: Cascade if ecId cannot be null,
                // ClientSetNull if it can. Deleting an ErrorCode therefore either removes or
                // detaches its tracked descriptions, depending on ecId's type. Every relationship
                // below without an OnDelete call follows the same convention.
                entity.HasOne(d => d.ec)
                    .WithMany(p => p.ErrorCodeDescription)
                    .HasForeignKey(d => d.ecId);
            });

            // MeterAction links three rows: its MeterActionType through matId, a MeterObject
            // through moId and a MeterObjectPassword through mopId.
            modelBuilder.Entity<MeterAction>(entity =>
            {
                entity.HasKey(e => e.maId);

                entity.HasIndex(e => e.moId)
                    .HasName("IXFK_MeterAction_MeterObject");

                entity.Property(e => e.maId).ValueGeneratedOnAdd();

                // Only the link to the action type has an explicit ClientSetNull; the links to the
                // object and the password follow the default convention.
                entity.HasOne(d => d.mat)
                    .WithMany(p => p.MeterAction)
                    .HasForeignKey(d => d.matId)
                    .OnDelete(DeleteBehavior.ClientSetNull);

                entity.HasOne(d => d.mo)
                    .WithMany(p => p.MeterAction)
                    .HasForeignKey(d => d.moId);

                entity.HasOne(d => d.mop)
                    .WithMany(p => p.MeterAction)
                    .HasForeignKey(d => d.mopId);
            });

            modelBuilder.Entity<MeterActionType>(entity =>
            {
                entity.HasKey(e => e.matId);

                entity.Property(e => e.matId).ValueGeneratedOnAdd();

                entity.Property(e => e.matAccessType).IsRequired();

                entity.Property(e => e.matName).IsRequired();
            });

            modelBuilder.Entity<MeterFunction>(entity =>
            {
                entity.HasKey(e => e.mfId);

                entity.Property(e => e.mfId).ValueGeneratedOnAdd();

                entity.Property(e => e.mfDescription).IsRequired();

                // mfParent refers to another MeterFunction in the same table, so functions form a
                // tree in which InversemfParent lists a row's children.
                entity.HasOne(d => d.mfParent)
                    .WithMany(p => p.InversemfParent)
                    .HasForeignKey(d => d.mfParentId);

                // One MeterFunctionImage can be shared by many functions through mfiId.
                entity.HasOne(d => d.mfi)
                    .WithMany(p => p.MeterFunction)
                    .HasForeignKey(d => d.mfiId);
            });

            modelBuilder.Entity<MeterFunctionDescription>(entity =>
            {
                entity.HasKey(e => e.mfdId);

                entity.HasIndex(e => e.mfId)
                    .HasName("IXFK_MeterFunctionDescription_MeterFunction");

                entity.Property(e => e.mfdId).ValueGeneratedOnAdd();

                entity.Property(e => e.mfdDescription).IsRequired();

                entity.Property(e => e.mfdLanguage).IsRequired();

                entity.HasOne(d => d.mf)
                    .WithMany(p => p.MeterFunctionDescription)
                    .HasForeignKey(d => d.mfId);
            });

            modelBuilder.Entity<MeterFunctionImage>(entity =>
            {
                entity.HasKey(e => e.mfiId);

                entity.Property(e => e.mfiId).ValueGeneratedOnAdd();

                entity.Property(e => e.mfiName).IsRequired();
            });

            // Seven entities in this model hold a moId foreign key to MeterObject: actions,
            // descriptions, intervals, unusual formats, Uniprog rows and both link tables.
            // Deleting a MeterObject can therefore reach all of them, each by its own delete rule.
            modelBuilder.Entity<MeterObject>(entity =>
            {
                entity.HasKey(e => e.moId);

                // Only mocId and teId get named indexes here; the mfId foreign key receives EF's
                // default-named index.
                entity.HasIndex(e => e.mocId)
                    .HasName("IXFK_MeterObject_MeterObjectCategory");

                entity.HasIndex(e => e.teId)
                    .HasName("IXFK_MeterObject_TypeEnumeration");

                entity.Property(e => e.moId).ValueGeneratedOnAdd();

                entity.Property(e => e.moCode).IsRequired();

                entity.Property(e => e.moDescription).IsRequired();

                entity.Property(e => e.moFormat).IsRequired();

                entity.Property(e => e.moType).IsRequired();

                entity.Property(e => e.moUnit).IsRequired();

                // MeterObject refers to a MeterFunction, a MeterObjectCategory and a
                // TypeEnumeration, and each of those lists its objects through its MeterObject
                // collection.
                entity.HasOne(d => d.mf)
                    .WithMany(p => p.MeterObject)
                    .HasForeignKey(d => d.mfId);

                entity.HasOne(d => d.moc)
                    .WithMany(p => p.MeterObject)
                    .HasForeignKey(d => d.mocId);

                entity.HasOne(d => d.te)
                    .WithMany(p => p.MeterObject)
                    .HasForeignKey(d => d.teId);
            });

            modelBuilder.Entity<MeterObject_has_MeterTypeVersion>(entity =>
            {
                // This link table uses its own generated key instead of a composite one, so the
                // model does not stop the same moId and mtvId pair from being stored twice, unlike
                // UserXMeterTypeGroup below.
                entity.HasKey(e => e.mo_has_mtvId);

                entity.HasIndex(e => e.mtvId)
                    .HasName("IXFK_MeterObject_has_MeterTypeVersion_MeterTypeVersion");

                entity.Property(e => e.mo_has_mtvId).ValueGeneratedOnAdd();

                // ClientSetNull applies to the MeterObject side only; deleting a MeterTypeVersion
                // follows the convention.
                entity.HasOne(d => d.mo)
                    .WithMany(p => p.MeterObject_has_MeterTypeVersion)
                    .HasForeignKey(d => d.moId)
                    .OnDelete(DeleteBehavior.ClientSetNull);

                entity.HasOne(d => d.mtv)
                    .WithMany(p => p.MeterObject_has_MeterTypeVersion)
                    .HasForeignKey(d => d.mtvId);
            });

            modelBuilder.Entity<MeterObjectCategory>(entity =>
            {
                entity.HasKey(e => e.mocId);

                entity.Property(e => e.mocId).ValueGeneratedOnAdd();

                entity.Property(e => e.mocDescription).IsRequired();
            });

            modelBuilder.Entity<MeterObjectCategoryDescription>(entity =>
            {
                entity.HasKey(e => e.mocdId);

                entity.HasIndex(e => e.mocId)
                    .HasName("IXFK_MeterObjectCategoryDescription_MeterObjectCategory");

                entity.Property(e => e.mocdId).ValueGeneratedOnAdd();

                entity.Property(e => e.mocdDescription).IsRequired();

                entity.Property(e => e.mocdLanguage).IsRequired();

                entity.HasOne(d => d.moc)
                    .WithMany(p => p.MeterObjectCategoryDescription)
                    .HasForeignKey(d => d.mocId);
            });

            modelBuilder.Entity<MeterObjectDescription>(entity =>
            {
                entity.HasKey(e => e.modId);

                entity.HasIndex(e => e.moId)
                    .HasName("IXFK_MeterObjectDescription_MeterObject");

                entity.Property(e => e.modId).ValueGeneratedOnAdd();

                entity.Property(e => e.modDescription).IsRequired();

                entity.Property(e => e.modLanguage).IsRequired();

                entity.HasOne(d => d.mo)
                    .WithMany(p => p.MeterObjectDescription)
                    .HasForeignKey(d => d.moId);
            });

            modelBuilder.Entity<MeterObjectInterval>(entity =>
            {
                entity.HasKey(e => e.moiId);

                entity.HasIndex(e => e.moId)
                    .HasName("IXFK_MeterObjectInterval_MeterObject");

                entity.Property(e => e.moiId).ValueGeneratedOnAdd();

                entity.HasOne(d => d.mo)
                    .WithMany(p => p.MeterObjectInterval)
                    .HasForeignKey(d => d.moId);
            });

            // Password rows are referenced both by MeterAction through mopId and by
            // MeterObjectPasswordDescription.
            modelBuilder.Entity<MeterObjectPassword>(entity =>
            {
                entity.HasKey(e => e.mopId);

                entity.Property(e => e.mopId).ValueGeneratedOnAdd();

                entity.Property(e => e.mopPassword).IsRequired();

                entity.Property(e => e.mopPasswordName).IsRequired();
            });

            modelBuilder.Entity<MeterObjectPasswordDescription>(entity =>
            {
                entity.HasKey(e => e.mopdId);

                entity.HasIndex(e => e.mopId)
                    .HasName("IXFK_MeterObjectPasswordDescription_MeterObjectPassword");

                entity.Property(e => e.mopdId).ValueGeneratedOnAdd();

                entity.Property(e => e.mopdLanguage).IsRequired();

                entity.Property(e => e.mopdPasswordName).IsRequired();

                entity.HasOne(d => d.mop)
                    .WithMany(p => p.MeterObjectPasswordDescription)
                    .HasForeignKey(d => d.mopId);
            });

            // This entity ties one MeterObject to one MeterType and stores a required moufFormat
            // for that pair, alongside the moFormat that MeterObject itself requires.
            modelBuilder.Entity<MeterObjectUnusualFormat>(entity =>
            {
                entity.HasKey(e => e.moufId);

                entity.HasIndex(e => e.moId)
                    .HasName("IXFK_MeterObjectUnusualFormat_MeterObject");

                entity.HasIndex(e => e.mtId)
                    .HasName("IXFK_MeterObjectUnusualFormat_MeterType");

                entity.Property(e => e.moufId).ValueGeneratedOnAdd();

                entity.Property(e => e.moufFormat).IsRequired();

                entity.HasOne(d => d.mo)
                    .WithMany(p => p.MeterObjectUnusualFormat)
                    .HasForeignKey(d => d.moId);

                entity.HasOne(d => d.mt)
                    .WithMany(p => p.MeterObjectUnusualFormat)
                    .HasForeignKey(d => d.mtId);
            });

            modelBuilder.Entity<MeterType>(entity =>
            {
                entity.HasKey(e => e.mtId);

                entity.Property(e => e.mtId).ValueGeneratedOnAdd();

                entity.Property(e => e.mtDescription).IsRequired();

                // Each MeterType belongs to a MeterTypeGroup through mtgId. Users reach groups
                // only through UserXMeterTypeGroup, so that join is the model's path from a user
                // to meter types.
                entity.HasOne(d => d.mtg)
                    .WithMany(p => p.MeterType)
                    .HasForeignKey(d => d.mtgId);
            });

            // This has the same shape as MeterObject_has_MeterTypeVersion: a generated key and two
            // foreign keys, one to MeterType and one to MeterObject, with both sides following the
            // delete convention.
            modelBuilder.Entity<MeterType_has_MeterObject>(entity =>
            {
                entity.HasKey(e => e.mt_has_moId);

                entity.HasIndex(e => e.moId)
                    .HasName("IXFK_MeterType_has_MeterObject_MeterObject");

                entity.HasIndex(e => e.mtId)
                    .HasName("IXFK_MeterType_has_MeterObject_MeterType");

                entity.Property(e => e.mt_has_moId).ValueGeneratedOnAdd();

                entity.HasOne(d => d.mo)
                    .WithMany(p => p.MeterType_has_MeterObject)
                    .HasForeignKey(d => d.moId);

                entity.HasOne(d => d.mt)
                    .WithMany(p => p.MeterType_has_MeterObject)
                    .HasForeignKey(d => d.mtId);
            });

            modelBuilder.Entity<MeterTypeDescription>(entity =>
            {
                entity.HasKey(e => e.mtdId);

                entity.HasIndex(e => e.mtId)
                    .HasName("IXFK_MeterTypeDescription_MeterType");

                entity.Property(e => e.mtdId).ValueGeneratedOnAdd();

                entity.Property(e => e.mtdDescription).IsRequired();

                entity.Property(e => e.mtdImage).IsRequired();

                entity.Property(e => e.mtdLanguage).IsRequired();

                entity.HasOne(d => d.mt)
                    .WithMany(p => p.MeterTypeDescription)
                    .HasForeignKey(d => d.mtId);
            });

            modelBuilder.Entity<MeterTypeGroup>(entity =>
            {
                entity.HasKey(e => e.mtgId);

                entity.Property(e => e.mtgId).ValueGeneratedOnAdd();

                entity.Property(e => e.mtgDescription).IsRequired();
            });

            modelBuilder.Entity<MeterTypeGroupDescription>(entity =>
            {
                entity.HasKey(e => e.mtgdId);

                entity.HasIndex(e => e.mtgId)
                    .HasName("IXFK_MeterTypeGroupDescription_MeterTypeGroup");

                entity.Property(e => e.mtgdId).ValueGeneratedOnAdd();

                entity.Property(e => e.mtgdDescription).IsRequired();

                entity.Property(e => e.mtgdLanguage).IsRequired();

                entity.HasOne(d => d.mtg)
                    .WithMany(p => p.MeterTypeGroupDescription)
                    .HasForeignKey(d => d.mtgId);
            });

            // Versions belong to a MeterType through mtId and are linked to MeterObjects through
            // MeterObject_has_MeterTypeVersion.
            modelBuilder.Entity<MeterTypeVersion>(entity =>
            {
                entity.HasKey(e => e.mtvId);

                entity.HasIndex(e => e.mtId)
                    .HasName("IXFK_MeterTypeVersion_MeterType");

                entity.Property(e => e.mtvId).ValueGeneratedOnAdd();

                entity.Property(e => e.mtvVersion).IsRequired();

                entity.HasOne(d => d.mt)
                    .WithMany(p => p.MeterTypeVersion)
                    .HasForeignKey(d => d.mtId);
            });

            // Modbus stands alone: nothing in this model links it to any other entity.
            modelBuilder.Entity<Modbus>(entity =>
            {
                entity.HasKey(e => e.mbId);

                entity.Property(e => e.mbId).ValueGeneratedOnAdd();

                entity.Property(e => e.mbAsciiCommand).IsRequired();

                entity.Property(e => e.mbBaudRate).IsRequired();

                entity.Property(e => e.mbRtuCommand).IsRequired();

                entity.Property(e => e.mbType).IsRequired();
            });

            modelBuilder.Entity<TypeEnumeration>(entity =>
            {
                entity.HasKey(e => e.teId);

                entity.Property(e => e.teId).ValueGeneratedOnAdd();

                entity.Property(e => e.teName).IsRequired();
            });

            // This forms the chain TypeEnumeration, then TypeEnumerationValue through teId, then
            // TypeEnumerationValueDescription through tevId; MeterObject also points at
            // TypeEnumeration through its own teId.
            modelBuilder.Entity<TypeEnumerationValue>(entity =>
            {
                entity.HasKey(e => e.tevId);

                entity.HasIndex(e => e.teId)
                    .HasName("IXFK_TypeEnumerationValue_TypeEnumeration");

                entity.Property(e => e.tevId).ValueGeneratedOnAdd();

                entity.Property(e => e.tevName).IsRequired();

                entity.HasOne(d => d.te)
                    .WithMany(p => p.TypeEnumerationValue)
                    .HasForeignKey(d => d.teId);
            });

            modelBuilder.Entity<TypeEnumerationValueDescription>(entity =>
            {
                entity.HasKey(e => e.tevdId);

                entity.HasIndex(e => e.tevId)
                    .HasName("IXFK_TypeEnumerationValueDescription_TypeEnumerationValue");

                entity.Property(e => e.tevdId).ValueGeneratedOnAdd();

                entity.Property(e => e.tevdLanguage).IsRequired();

                entity.Property(e => e.tevdName).IsRequired();

                entity.HasOne(d => d.tev)
                    .WithMany(p => p.TypeEnumerationValueDescription)
                    .HasForeignKey(d => d.tevId);
            });

            // This entity links a MeterObject to a MeterType and carries a required umoParamCode
            // for that pair.
            modelBuilder.Entity<UniprogMeterObject>(entity =>
            {
                entity.HasKey(e => e.umoId);

                entity.HasIndex(e => e.moId)
                    .HasName("IXFK_UniprogMeterObject_MeterObject");

                entity.HasIndex(e => e.mtId)
                    .HasName("IXFK_UniprogMeterObject_MeterType");

                entity.Property(e => e.umoId).ValueGeneratedOnAdd();

                entity.Property(e => e.umoParamCode).IsRequired();

                entity.HasOne(d => d.mo)
                    .WithMany(p => p.UniprogMeterObject)
                    .HasForeignKey(d => d.moId);

                // An explicit Cascade overrides the convention whatever mtId's type: deleting a
                // MeterType also deletes the UniprogMeterObject rows EF is tracking for it.
                // Deleting a MeterObject still follows the convention.
                entity.HasOne(d => d.mt)
                    .WithMany(p => p.UniprogMeterObject)
                    .HasForeignKey(d => d.mtId)
                    .OnDelete(DeleteBehavior.Cascade);
            });

            // There is no HasKey call here. EF's key convention accepts a property named after the
            // type plus Id regardless of case, so userId becomes the key. Renaming it to anything
            // else would leave User without a key and make model building fail.
            modelBuilder.Entity<User>(entity =>
            {
                entity.Property(e => e.userId).ValueGeneratedOnAdd();

                entity.Property(e => e.userLanguage).IsRequired();

                entity.Property(e => e.userName).IsRequired();

                entity.Property(e => e.userPassword).IsRequired();
            });

            modelBuilder.Entity<UserXMeterTypeGroup>(entity =>
            {
                // The composite key means a user can be linked to a given group only once; adding
                // a pair the context already tracks makes EF throw before saving. Neither part of
                // the key is generated.
                entity.HasKey(e => new { e.userId, e.mtgId });

                // The composite key leads with userId, so lookups by group alone can use this
                // separate index on mtgId.
                entity.HasIndex(e => e.mtgId)
                    .HasName("IXFK_UserXMeterTypeGroup_MeterTypeGroup");

                entity.HasIndex(e => e.userId)
                    .HasName("IXFK_UserXMeterTypeGroup_User");

                // Both foreign keys are part of the primary key and so cannot be null. By EF's
                // convention, deleting a tracked user or group therefore cascades to the pairings
                // EF is tracking for it.
                entity.HasOne(d => d.mtg)
                    .WithMany(p => p.UserXMeterTypeGroup)
                    .HasForeignKey(d => d.mtgId);

                entity.HasOne(d => d.user)
                    .WithMany(p => p.UserXMeterTypeGroup)
                    .HasForeignKey(d => d.userId);
            });
        }
    }
}
