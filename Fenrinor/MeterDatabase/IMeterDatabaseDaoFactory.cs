/*
 * Declares the factory that hands out data-access objects for the meter database, with one
 * parameterless getter per entity interface, 27 in all.
 */
namespace Fenrinor.MeterDatabase
{
    /// <summary>
    /// The interface fixes no lifetime: whether each call returns a new instance or a shared one is
    /// left to the implementing class.
    /// </summary>
    public interface IMeterDatabaseDaoFactory
    {
        /// <summary>
        /// No getter takes arguments, so any connection, session or configuration a DAO needs has
        /// to come from the implementing factory itself.
        /// </summary>
        IDatabaseVersionDao GetDatabaseVersionDao();
        IMeterObjectDao GetMeterObjectDao();
        IMeterObjectCategoryDao GetMeterObjectCategoryDao();
        IMeterFunctionDao GetMeterFunctionDao();
        IMeterFunctionImageDao GetMeterFunctionImageDao();
        IMeterObjectIntervalDao GetMeterObjectIntervalDao();
        IMeterTypeDao GetMeterTypeDao();
        IMeterTypeGroupDao GetMeterTypeGroupDao();
        IMeterTypeGroupDescriptionDao GetMeterTypeGroupDescriptionDao();
        IMeterActionDao GetMeterActionDao();
        IMeterObjectPasswordDao GetMeterObjectPasswordDao();
        IMeterObjectPasswordDescriptionDao GetMeterObjectPasswordDescriptionDao();
        IMeterActionTypeDao GetMeterActionTypeDao();
        ITypeEnumerationDao GetTypeEnumerationDao();
        ITypeEnumerationValueDao GetTypeEnumerationValueDao();
        IMeterType_has_MeterObjectDao GetMeterType_has_MeterObjectDao();
        IMeterObject_has_MeterTypeVersionDao GetMeterObject_has_MeterTypeVersionDao();
        IMeterObjectUnusualFormatDao GetMeterObjectUnusualFormatDao();
        IUniprogMeterObjectDao GetUniprogMeterObjectDao();
        IErrorCodeDao GetErrorCodeDao();
        IMeterObjectDescriptionDao GetMeterObjectDescriptionDao();
        IMeterObjectCategoryDescriptionDao GetMeterObjectCategoryDescriptionDao();
        IMeterFunctionDescriptionDao GetMeterFunctionDescriptionDao();
        IErrorCodeDescriptionDao GetErrorCodeDescriptionDao();
        IMeterTypeDescriptionDao GetMeterTypeDescriptionDao();
        IMeterTypeVersionDao GetMeterTypeVersionDao();
        ITypeEnumerationValueDescriptionDao GetTypeEnumerationValueDescriptionDao();
    }
}
