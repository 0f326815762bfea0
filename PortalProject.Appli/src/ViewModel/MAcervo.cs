/*
 * Carries one collection record as a set of string fields, each exposed through a property that
 * reads and writes its backing field with no checks or conversion. Codes, flags, counts and free
 * text all travel as strings, so a caller that needs a number or a boolean must parse it, and any
 * field never assigned reads as null. Nothing is computed here; the object only moves values
 * between whatever fills it and whatever displays it.
 */
using System;

namespace PortalProject.Appli.ViewModel
{
    public class MAcervo
    {
        /// <summary>
        /// Backing fields, one per property; they start as null because none is initialised here
        /// and the class declares no constructor.
        /// </summary>
        private String _cod_empresa;
        private String _cod_acervo;
        private String _descricao;
        private String _obra;
        private String _desc_tipo_obra;
        private String _referencia;
        /// <summary>
        /// Kept beside _referencia as a separate value; nothing here derives one from the other, so
        /// whoever fills the object must set both.
        /// </summary>
        private String _referencia_sem_tag;
        private String _gera_exemplar;
        private String _classificacao;
        /// <summary>
        /// Totals such as this one, _total_titulos and _qtde_comentarios are strings, so sorting
        /// them as text compares character by character and puts "10" before "9".
        /// </summary>
        private String _tot_exemplares;
        private String _total_titulos;
        private String _link_capa;
        /// <summary>
        /// Flag-like values such as this one and the _possui_ and _permite_ fields are strings
        /// rather than booleans, so their meaning rests on the exact text the filler writes.
        /// </summary>
        private String _gera_773;
        private String _possui_doc_online;
        private String _possui_out_titulos;
        private String _tem_773_relacionado;
        private String _arquivo_indexar;
        private String _qtde_comentarios;
        private String _cod_nivel_permissao;
        private String _permite_arquivo_vinculo;
        private String _permite_arquivo_exemplar;
        private String _icone;
        private String _cod_tipo_obra;
        private String _cod_sit_acervo;
        private String _isbn_issn;
        private String _resumo;
        private String _autor;

        /// <summary>
        /// Properties are declared in alphabetical order of their names, not in the order of the
        /// fields above; each getter returns its field and each setter stores the value unchanged,
        /// null included.
        /// </summary>
        public String Arquivo_indexar
        {
            get { return _arquivo_indexar; }
            set { this._arquivo_indexar = value; }
        }

        public String Autor
        {
            get { return _autor; }
            set { this._autor = value; }
        }

        public String Classificacao
        {
            get { return _classificacao; }
            set { this._classificacao = value; }
        }

        public String Cod_acervo
        {
            get { return _cod_acervo; }
            set { this._cod_acervo = value; }
        }

        public String Cod_empresa
        {
            get { return _cod_empresa; }
            set { this._cod_empresa = value; }
        }

        public String Cod_nivel_permissao
        {
            get { return _cod_nivel_permissao; }
            set { this._cod_nivel_permissao = value; }
        }

        public String Cod_sit_acervo
        {
            get { return _cod_sit_acervo; }
            set { this._cod_sit_acervo = value; }
        }

        public String Cod_tipo_obra
        {
            get { return _cod_tipo_obra; }
            set { this._cod_tipo_obra = value; }
        }

        public String Descricao
        {
            get { return _descricao; }
            set { this._descricao = value; }
        }

        public String Desc_tipo_obra
        {
            get { return _desc_tipo_obra; }
            set { this._desc_tipo_obra = value; }
        }

        public String Gera_773
        {
            get { return _gera_773; }
            set { this._gera_773 = value; }
        }

        public String Gera_exemplar
        {
            get { return _gera_exemplar; }
            set { this._gera_exemplar = value; }
        }

        public String Icone
        {
            get { return _icone; }
            set { this._icone = value; }
        }

        public String Isbn_issn
        {
            get { return _isbn_issn; }
            set { this._isbn_issn = value; }
        }

        public String Link_capa
        {
            get { return _link_capa; }
            set { this._link_capa = value; }
        }

        public String Obra
        {
            get { return _obra; }
            set { this._obra = value; }
        }

        public String Permite_arquivo_exemplar
        {
            get { return _permite_arquivo_exemplar; }
            set { this._permite_arquivo_exemplar = value; }
        }

        public String Permite_arquivo_vinculo
        {
            get { return _permite_arquivo_vinculo; }
            set { this._permite_arquivo_vinculo = value; }
        }

        public String Possui_doc_online
        {
            get { return _possui_doc_online; }
            set { this._possui_doc_online = value; }
        }

        public String Possui_out_titulos
        {
            get { return _possui_out_titulos; }
            set { this._possui_out_titulos = value; }
        }

        public String Qtde_comentarios
        {
            get { return _qtde_comentarios; }
            set { this._qtde_comentarios = value; }
        }

        public String Referencia
        {
            get { return _referencia; }
            set { this._referencia = value; }
        }

        /// <summary>
        /// Setting Referencia does not change this property, and setting this one does not change
        /// Referencia.
        /// </summary>
        public String Referencia_sem_tag
        {
            get { return _referencia_sem_tag; }
            set { this._referencia_sem_tag = value; }
        }

        public String Resumo
        {
            get { return _resumo; }
            set { this._resumo = value; }
        }

        public String Tem_773_relacionado
        {
            get { return _tem_773_relacionado; }
            set { this._tem_773_relacionado = value; }
        }

        public String Total_titulos
        {
            get { return _total_titulos; }
            set { this._total_titulos = value; }
        }

        /// <summary>
        /// Backed by _tot_exemplares; note the differing prefixes of Tot_exemplares and
        /// Total_titulos when looking either one up by name.
        /// </summary>
        public String Tot_exemplares
        {
            get { return _tot_exemplares; }
            set { this._tot_exemplares = value; }
        }
    }
}
