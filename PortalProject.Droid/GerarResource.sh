#!/usr/bin/env bash
# Makes Resource.designer.cs from Resources/ as the Android build does: aapt names the resources
# (file names lower-cased, .axml as .xml) and gives their ids in R.java, which becomes the C#
# Resource class with the files' own names.
set -euo pipefail
cd "$(dirname "$0")"
saida="$1"
res="$saida/res"
rm -rf "$res" "$saida/gen"
mkdir -p "$res" "$saida/gen"
declare -A nomes
for arquivo in Resources/*/*; do
  tipo=$(basename "$(dirname "$arquivo")")
  nome=$(basename "$arquivo")
  base="${nome%%.*}"
  extensao="${nome#*.}"
  [ "$extensao" = axml ] && extensao=xml
  minusculo=$(echo "$base" | tr 'A-Z' 'a-z')
  mkdir -p "$res/$tipo"
  cp "$arquivo" "$res/$tipo/$minusculo.$extensao"
  nomes[$minusculo]="$base"
done
aapt package -f -m -J "$saida/gen" -M Properties/AndroidManifest.xml -S "$res" -I /usr/share/android-framework-res/framework-res.apk
mapa=$(for chave in "${!nomes[@]}"; do echo "$chave ${nomes[$chave]}"; done)
find "$saida/gen" -name R.java -exec awk -v mapa="$mapa" '
  BEGIN {
    n = split(mapa, linhas, "\n")
    for (i = 1; i <= n; i++) { split(linhas[i], par, " "); nome[par[1]] = par[2] }
    print "// Made by GerarResource.sh from Resources/ (aapt); do not edit."
    print "namespace PortalProject.Droid"
    print "{"
    print "    public partial class Resource"
    print "    {"
  }
  /public static final class/ {
    classe = $5
    print "        public partial class " toupper(substr(classe, 1, 1)) substr(classe, 2)
    print "        {"
  }
  /public static final int / {
    split($5, campo, "=")
    id = campo[1]
    if (id in nome) id = nome[id]
    sub(/;/, "", campo[2])
    print "            public const int " id " = " campo[2] ";"
  }
  /^    }/ { print "        }" }
  END { print "    }"; print "}" }
' {} \; > "$saida/Resource.designer.cs"
