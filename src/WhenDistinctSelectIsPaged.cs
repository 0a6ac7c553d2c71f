/*
 * Checks that paging a distinct projection in NHibernate still yields distinct rows. The test
 * builds a session factory from the default configuration plus the mappings in this assembly,
 * recreates the schema, then saves twenty Test entities in which each of ten names appears twice.
 * A Criteria query projects distinct names, maps them back onto Test objects, skips two and takes
 * two, and the assertions require two results with different names.
 */
namespace NH_2214_reproduction
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    using NHibernate;
    using NHibernate.Cfg;
    using NHibernate.Criterion;
    using NHibernate.Transform;

    using NHibernate.Tool.hbm2ddl;

    using NUnit.Framework;

    #endregion

    [TestFixture]
    public class WhenDistinctSelectIsPaged
    {
        [Test]
        public void RowsShouldNotGetDuplicated()
        {
            var cfg = new Configuration();
            cfg.Configure();
            cfg.AddAssembly(GetType().Assembly);

            using (var factory = cfg.BuildSessionFactory()) 
            using (var session = factory.OpenSession())
            {
                // Passing true runs the drop-and-create against the database, and the null action
                // means the generated script is not written anywhere.
                new SchemaExport(cfg).Create((Action<string>)null, true);

                for (int i = 0; i < 10; i++)
                {
                    var test1 = new Test { Name = "Test #" + i };
                    var test2 = new Test { Name = "Test #" + i };

                    session.Save(test1);
                    session.Save(test2);
                }

                IList<Test> result =
                    session
                        .CreateCriteria<Test>()
                        .SetProjection(
                            Projections.Distinct(Projections.ProjectionList().Add(Projections.Property("Name"), "Name")))
                        .SetResultTransformer(Transformers.AliasToBean<Test>())
                        .SetFirstResult(2)
                        .SetMaxResults(2)
                        .List<Test>();

                Assert.AreEqual(2, result.Count);
                
                var name1 = result[0].Name;
                var name2 = result[1].Name;

                // Only Name is projected, so Id on these transformed objects stays at its default
                // of 0.
                Assert.AreNotEqual(name1, name2, "Test(" + result[0].Id + ") and Test(" + result[1].Id + ") have the same name of '" + result[0].Name + "' but were treated as distinct ones");
            }
        }
    }

    public class Test
    {
        public virtual int Id { get; set; }

        public virtual string Name { get; set; }
    }
}
