/*
 * Stores Material records in the local SQLite database and reads them back. SalvarAtualizar
 * upserts through the inherited repository. The two readers run raw SQL and then set each item's
 * Icon from TipoMaterial, and the CodigoAula reader also trims the extension from NomeMaterial.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Data.Business;
using PortalProject.Data.BancoDeDados;
using PortalProject.Data.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace PortalProject.Appli.ApplicationImpl
{
    public class MaterialApplication : GenericRepository<Material>, IMaterialApplication
    {
        private SQLite.SQLiteConnection sqlConnection;
        public MaterialApplication()
        {
            sqlConnection = DependencyService.Get<IBancoDeDados>().DbConnection();
        }
        public string SalvarAtualizar(Material material)
        {
            string retorno = "";

            try
            {
                var currentList = Find(r => r.CodigoMaterial == material.CodigoMaterial);
                var current = currentList != null ? currentList.FirstOrDefault() : null;

                // Unlike the Horario version, any match leads to an update, whatever its
                // CodigoMaterial value.
                if (current != null)
                {
                    Update(material);
                }
                else
                {
                    Add(material);
                }
            }
            catch (Exception ex)
            {
                retorno = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
            }

            return retorno;
        }

        public IEnumerable<Material> RetornaMaterialByAula(int codigoAula)
        {
            var query = sqlConnection.CreateCommand("Select * FROM Material WHERE CodigoAula = ?", codigoAula);

            // sqlite-net's ExecuteQuery returns a list, so the icon and name changes below stay on
            // the returned objects. They are not written back to the table.
            var materiaisResult = query.ExecuteQuery<Material>();

            foreach (var material in materiaisResult)
            {
                AdicionarIcon(material);

                ///Retirar a extensão do nome do arquivo
                var materialName = material.NomeMaterial.Split('.');

                var nomeMaterial = materialName[0];
                
                material.NomeMaterial = nomeMaterial;
            }
            
            return materiaisResult;
        }
            
        public IEnumerable<Material> RetornaMaterial()
        {
            var query = sqlConnection.CreateCommand("Select * FROM Material");

            var result = query.ExecuteQuery<Material>();

            foreach (var material in result)
            {
                AdicionarIcon(material);
            }

            return result;
        }

        private void AdicionarIcon(Material material)
        {
            // TipoMaterial 6 gets video.png. Every other value gets documento.png.
            if (material.TipoMaterial.Equals(6))
            {
                material.Icon = "video.png";
            }
            else
            {
                material.Icon = "documento.png";
            }
        }
    }
}
